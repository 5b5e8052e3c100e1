/*
 * Recognizes a lot package by the presence of a HOUS entry and gathers its version, name and
 * description. Feed runs once per entry; the version comes from VersionRecognizer for the version
 * entry, and text comes only from the string table with instance 2630. Entries can arrive in any
 * order because each kind touches separate fields, and getInfo returns the info object Feed
 * filled.
 */
using System.Windows.Forms;

using DatGen.Types.TS2;
using DatGen.DBPF.IO;
using DatGen.DBPF;
using Sims2Pack_Installer;
using simpe;

namespace Sims2Pack_Installer
{
    public class LotSegmentRecognitor : BasicRecognitor
    {
        bool _lotInfo = false;		// Whether first segment DMF component recognized
        private S2CIPackageInfo pInfo;

        public LotSegmentRecognitor()
        {
            _lotInfo = false;

            pInfo = new S2CIPackageInfo("");
            pInfo.packageType = PackageTypes.ptPackagedLot;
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
            // VERSION ID
            if (type == 0xEBFEE342)
            {
                VersionRecognizer vRecog = new VersionRecognizer();
                // A new recognizer is made per version entry; if several version entries are fed,
                // the last one's string wins.
                pInfo.version = vRecog.VersionString(entry);
            }

            // Lot Name and Description in STR# file
            if ((type == 0x53545223) && (2630 == entry.InstanceID))
            {
                // Parsing is cached on the entry, so the table is loaded from raw bytes only the
                // first time any recognizer sees it.
                if (entry.file == null)
                {
                    STRL strl = new STRL();
                    strl.Load(entry.RawData);
                    entry.file = strl;
                }

                if (entry.file is STRL)
                {
                    // Family name is in first string element of en-us language item
                    STRL strl = (entry.file as STRL);

                    int localLang = strl.Languages.IndexOfCode(Sims2Pack_Installer.Helper.StrlLanguageEncoding.English);
                    // Falls back to the first language when English is absent; with zero languages
                    // the count check fails and nothing is read.
                    if (localLang == -1) localLang = 0;

                    if (strl.Languages.Count > localLang)
                    {
                        string temp;
                        temp = strl.Languages[localLang].Items[0].Value;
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

        public override bool isRecognized()
        {
            //we need to recognize what kind of package 
            if (_lotInfo)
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
