/*
 * Recognizes an occupied lot, a package that holds both a HOUS entry and a family entry, and
 * gathers version, name and description from its entries. Feed is called once per entry and keeps
 * the family instance it sees, which later decides which string tables are read. Text from every
 * accepted table overwrites the previous name and description, so the last accepted table fed
 * wins. isRecognized needs both flags, and getInfo returns the info object Feed filled.
 */
using System.Windows.Forms;

using DatGen.Types.TS2;
using DatGen.DBPF.IO;
using DatGen.DBPF;
using Sims2Pack_Installer;
using simpe;

namespace Sims2Pack_Installer
{
    public class OccupiedLotRecognitor : BasicRecognitor
    {
        bool _lotInfo = false;		// Whether first segment DMF component recognized
        bool _family = false;
        private S2CIPackageInfo pInfo;
        uint uInst = 0xFFFFFFFF;

        public OccupiedLotRecognitor()
        {
            _lotInfo = false;
            _family = false;
            pInfo = new S2CIPackageInfo("");
            pInfo.packageType = PackageTypes.ptOccupiedLot;
            pInfo.installToTeleport = true;
        }

        public override void Feed(PackageEntry entry)
        {
            uint type = entry.TypeID;

            // Check for presence of HOUS resource
            if (type == 0x484F5553)
            {
                _lotInfo = true;
            }
            // The version and string-table branches below are in an else chain with this family
            // test, so a family entry never reaches them; the HOUS test above is separate.
            if (type == 0x46414D49)
            {
                _family = true;
                uInst = entry.InstanceID;
            }
            // else if VERSION ID
            else if (type == 0xEBFEE342)
            {
                VersionRecognizer vRecog = new VersionRecognizer();
                pInfo.version = vRecog.VersionString(entry);
            }
            else if (type == 0x53545223)
            {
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
                    // Instance 2630 is always read; other tables follow the family rule: instances
                    // 0 through 8 while no family entry has been fed, afterwards only the family's
                    // own instance. For example, a table with instance 3 fed after a family entry
                    // with instance 1 is skipped.
                    if (entry.InstanceID == 2630)
                    {
                        passed = true;
                    }
                    else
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
                        // Prefers English, otherwise the first language; a table with no languages
                        // fails the count check below.
                        if (localLang == -1) localLang = 0;

                        if (strl.Languages.Count > localLang)
                        {
                            string temp;
                            temp = strl.Languages[localLang].Items[0].Value;
                            // A blank first string keeps the earlier name, but a second string
                            // replaces the description even when empty.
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
            if (_lotInfo && _family)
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
