/*
 * Recognizes a roof package when an entry of the roof-data type is fed, and reads name and
 * description from the string table with instance 0x7B. Feed runs once per entry and the two cases
 * touch separate state, so the roof entry and the table may come in either order. getInfo returns
 * the object-package info set to the roof type.
 */
using System.Windows.Forms;

using DatGen.Types.TS2;
using DatGen.DBPF.IO;
using DatGen.DBPF;
using Sims2Pack_Installer;

namespace Sims2Pack_Installer
{
    public class RoofRecognitor : BasicRecognitor
    {
        bool _roof = false;            // Whether the ROOF Segment DMF component recognized
        private S2CIPackageInfo pInfo;

        public RoofRecognitor()
        {
            _roof = false;

            pInfo = new S2CObjectPackageInfo();
            pInfo.packageType = PackageTypes.ptRoof;
        }

        public override void Feed(PackageEntry entry)
        {
            switch (entry.TypeID)
            {
                case 0x53545223:
                    // Only this instance is read; other string tables leave the info object
                    // unchanged.
                    if (entry.InstanceID == 0x7B)
                    {
                        // The parsed table is stored back on the entry so it is not loaded from
                        // raw bytes again.
                        if (entry.file == null)
                        {
                            STRL strl = new STRL();
                            strl.Load(entry.RawData);
                            entry.file = strl;
                        }

                        // Family name is in first string element of en-us language item
                        if (entry.file is STRL)
                        {
                            STRL strl = (entry.file as STRL);

                            int localLang = strl.Languages.IndexOfCode(Sims2Pack_Installer.Helper.StrlLanguageEncoding.English);
                            // Prefers English and otherwise uses the first language; a table with
                            // no languages fails the count check and is skipped.
                            if (localLang == -1) localLang = 0;

                            if (strl.Languages.Count > localLang)
                            {
                                string temp;
                                temp = strl.Languages[localLang].Items[0].Value;
                                // The name changes only for a non-empty first string; the
                                // description is taken whenever a second string exists.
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
                    break;

                case 0xACA8EA06:     // roof data
                    _roof = true;
                    break;
            }
        }

        public override bool isRecognized()
        {
            //we need to recognize what kind of package 
            if (_roof)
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
