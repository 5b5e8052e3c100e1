/*
 * Pairs a directory path with a display name; ToString returns the name so a combo box shows it.
 */
namespace Sims2Pack_Installer
{
    public class ComboBoxDirObject
    {
        public string path;
        public string name;
        public ComboBoxDirObject(string nPath, string nName)
        {
            path = nPath;
            name = nName;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
