/*
 * Decides whether a package holds a family by watching each entry fed to it, and collects the
 * family's name and description. Feed is called once per entry: a family-type entry sets the flag
 * and records its instance, and string-table entries supply the text. Which string tables are read
 * depends on whether the family entry was fed yet, so entry order matters. getInfo returns the
 * same info object that Feed fills.
 */
namespace Sims2Pack_Installer
{
    using System.Windows.Forms;

    using DatGen.Types.TS2;
    using DatGen.DBPF.IO;
    using DatGen.DBPF;
    using Sims2Pack_Installer;

    public class FamilySegmentRecognitor : BasicRecognitor
    {
        private S2CIPackageInfo pInfo;
        /// <summary>
        /// Sentinel meaning no family entry has been fed yet; Feed replaces it with that entry's
        /// instance.
        /// </summary>
        uint uInst = 0xFFFFFFFF;
        bool _family = false;            // Whether first Family Segment DMF component recognized

        public FamilySegmentRecognitor()
        {
            _family = false;

            pInfo = new S2CIPackageInfo("");
            pInfo.packageType = PackageTypes.ptPackagedFamily;
            pInfo.installToTeleport = true;
        }

        public override void Feed(PackageEntry entry)
        {
            if (entry.TypeID == 0x46414D49)
            {
                _family = true;
                uInst = entry.InstanceID;
            }
            if (entry.TypeID == 0x53545223)
            {//STRLs in a family package aren't always 0x1
                // Parses the raw table once and stores it on the entry, so later readers reuse the
                // parsed object.
                if (entry.file == null)
                {
                    STRL strl = new STRL();
                    strl.Load(entry.RawData);
                    entry.file = strl;
                }

                // Family name is in first string element of en-us language item
                if (entry.file is STRL)
                {
                    bool passed = false;
                    // Before a family entry is seen, any table with instance 0 through 8 is
                    // accepted; afterwards only the table whose instance matches the family entry.
                    // For example, instance 5 passes only while uInst is still the sentinel.
                    if (uInst == 0xFFFFFFFF)
                    {
                        if (entry.InstanceID <= 0x8)
                        {
                            passed = true;
                        }
                    }
                    else
                    {
                        if (entry.InstanceID == uInst)
                            passed = true;
                    }
                    if (passed)
                    {
                        STRL strl = (entry.file as STRL);

                        int localLang = strl.Languages.IndexOfCode(Sims2Pack_Installer.Helper.StrlLanguageEncoding.English);
                        if (localLang == -1) localLang = 0;

                        // English is preferred, falling back to index 0; a table with no languages
                        // fails this check and is skipped.
                        if (strl.Languages.Count > localLang)
                        {
                            string temp;
                            temp = strl.Languages[localLang].Items[0].Value;
                            // A blank first string keeps the earlier name, but a second string
                            // replaces the description even when it is empty.
                            if (temp != null && "" != (temp))
                            {
                                pInfo.name = temp;
                            }
                            if (strl.Languages[localLang].Items.Count > 1)
                            {
                                pInfo.description = strl.Languages[localLang].Items[1].Value;
                            }
                        }
                    }
                }
            }
        }

        public override bool isRecognized()
        {
            //we need to recognize what kind of package 
            if (_family)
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
