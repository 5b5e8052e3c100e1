namespace Sims2Pack_Installer
{
    using System;
    using System.Windows.Forms;

    using DatGen.Types.TS2;
    using DatGen.DBPF.IO;
    using DatGen.DBPF;
    using simpe;
    using System.Xml.Serialization;

    using Sims2Pack_Installer;

    /// <summary>
    /// Collects flags over every entry of one package through Feed, then isRecognized picks the
    /// package type from the flag combination. pInfo starts as a packaged sim meant for teleport
    /// install, and only isRecognized changes that type.
    /// </summary>
    public class CharacterSegmentRecognitor : BasicRecognitor
    {
        bool _objd = false;            // Whether first Character Segment DMF component recognized
        bool _ageData = false;          // Whether second Character Segment DMF component recognized
        bool _catDesc = false;            // Whether third Character Segment DMF component recognized
        bool _sprite = false;           // Whether this is a Ghost
        bool _cat = false;
        private bool _dog = false;

        EXMP _exmp = null;

        private S2CIPackageInfo pInfo;

        public CharacterSegmentRecognitor()
        {
            _objd = false;
            _ageData = false;
            _catDesc = false;
            _sprite = false;
            _cat = false;
            _dog = false;

            this.pInfo = new S2CIPackageInfo("");
            pInfo.packageType = PackageTypes.ptPackagedSim;
            pInfo.installToTeleport = true;
        }

        public override void Feed(PackageEntry entry)
        {
            // Object type 0x02 sets _objd. Object type 0x11 sets _sprite, which isRecognized reads
            // as a ghost.
            if (entry.file is nOBJD)
            {
                nOBJD n = entry.file as nOBJD;
                if (n.Data.Type == 0x02)
                {
                    //only man use PersonData of the nOBJD
                    _objd = true;
                }

                if (n.Data.Type == 0x11)
                {
                    _sprite = true;
                }
            }

            // Age Data.  This exists with every nraw for a sim.  We can't be sure that it exists with an nhou (person with own head), because they may be teleport-only (no age data); also nhous are extremely uncommon.
            if (entry.TypeID == 0xAC598EAC)
            {
                _ageData = true;

                // Each age data entry replaces _exmp, so only the last one fed is kept.
                _exmp = new EXMP();
                _exmp.Load(entry.RawData);

                if (_exmp.Properties.HasProperty("species"))
                {
                    uint species = _exmp.Properties.GetByName("species").UInt32Value;
                    // Species 4 and 6 both mark a dog and 8 marks a cat. Any other value leaves
                    // both flags off.
                    switch (species)
                    {
                        case 0x04:
                        case 0x06:
                            _dog = true;
                            break;

                        case 8:
                            _cat = true;
                            break;

                        default:
                            break;
                    }
                }
            }

            // CAT-catalogue-description
            if (entry.TypeID == 0x43545353)
            {
                // Parse once and store the result on the entry, so later readers of the same entry
                // get the loaded STRL.
                if (entry.file == null)
                {
                    STRL strl = new STRL();
                    strl.Load(entry.RawData);
                    entry.file = strl;
                }

                // Person name is in first string element of en-us language item
                if (entry.file is STRL)
                {
                    STRL strl = entry.file as STRL;
                    //we and up with the local languages of the str# file

                    int localLang = strl.Languages.IndexOfCode(Helper.StrlLanguageEncoding.English);
                    // With no English block, the first language is used instead.
                    if (localLang == -1) localLang = 0;

                    if (strl.Languages.Count > localLang)
                    {


                        //NOW get the name and the description Values of the STRL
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
                        if (strl.Languages[localLang].Items.Count > 2)
                        {
                            // A third item is appended to the name after a space. For example,
                            // items "Mary", "desc" and "Smith" give the name "Mary Smith".
                            pInfo.name = pInfo.name + " " + strl.Languages[localLang].Items[2].Value;
                        }
                        _catDesc = true;



                    }
                }
            }
        }

        /// <summary>
        /// The order of these checks decides the type. A full sim is tested before sim data without
        /// age data, then ghost, cat and dog. Cat and dog need no description, and a package with
        /// both species flags reports cat.
        /// </summary>
        public override bool isRecognized()
        {
            //we need to recognize what kind of package 
            if (_objd && _ageData && _catDesc)
            {
                return true;
            }
            else if (_objd && !_ageData && _catDesc)
            {
                pInfo.packageType = PackageTypes.ptPackagedSimData;
                return true;
            }
            else if (_sprite && _catDesc)
            {
                //its a ghost adult
                pInfo.packageType = PackageTypes.ptPackagedGhost;
                return true;
            }
            else if (_cat)
            {
                pInfo.packageType = PackageTypes.ptCat;
                return true;
            }
            else if (_dog)
            {
                pInfo.packageType = PackageTypes.ptDog;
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
