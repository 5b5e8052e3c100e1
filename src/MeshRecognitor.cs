/*
 * Recognizes a mesh package by watching entry types as Feed is called once per entry. Each of the
 * four types in the switch sets its own flag, and isRecognized returns true only when all four
 * have been seen, in any order. No name or description is read, so getInfo returns info carrying
 * just the mesh package type.
 */
namespace Sims2Pack_Installer
{
    using System.Windows.Forms;

    using DatGen.Types.TS2;
    using DatGen.DBPF.IO;
    using DatGen.DBPF;
    using Sims2Pack_Installer;

    public class MeshRecognitor : BasicRecognitor
    {
        bool _geometricData = false;        // Whether required Mesh Segment DMF component recognized
        bool _geometricNode = false;        // Whether optional Mesh Segment DMF component recognized
        bool _resourceNode = false;         // Whether optional Mesh Segment DMF component recognized
        bool _shape = false;
        private S2CIPackageInfo pInfo;

        public MeshRecognitor()
        {
            _geometricData = false;
            _geometricNode = false;
            _resourceNode = false;
            _shape = false;

            pInfo = new S2CIPackageInfo("");
            pInfo.packageType = PackageTypes.ptMesh;
        }

        public override void Feed(PackageEntry entry)
        {
            switch (entry.TypeID)
            {
                case 0xAC4F8687:
                    _geometricData = true;
                    break;
                case 0x7BA3838C:
                    _geometricNode = true;
                    break;
                case 0xE519C933:
                    _resourceNode = true;
                    break;
                case 0xFC6EB1F7:
                    _shape = true;
                    break;
            }
        }

        public override bool isRecognized()
        {
            //we need to recognize what kind of package 
            if (_geometricData && _geometricNode && _resourceNode && _shape)
            {
                return true;
            }
            return false;
        }

        public override S2CIPackageInfo getInfo()
        {
            return pInfo;
        }
    }
}
