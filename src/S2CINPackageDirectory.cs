/*
 * Builds an in-memory catalogue of the package files in one folder, optionally with its
 * subfolders. Scanning first collects .package paths as enabled and .off paths as disabled after
 * checking each can be opened, asking the user whether to go on when a folder path is too long or
 * a file fails. Processing then reads every collected file into an S2CPackage, flags
 * byte-identical copies through the md5 table, and groups object and recolor packages by guid in
 * the objects table, reporting progress through the delegate. ReloadFiles drives both passes and
 * needs the tables to exist before it runs.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Security.Cryptography;
using SimsDirectories;

namespace Sims2Pack_Installer
{
	public class S2CINPackageDirectory
	{
		/// <summary>
		/// Paths gathered by the scan, consumed by ProcessFiles in order: all enabled paths first,
		/// then the disabled ones.
		/// </summary>
		private ArrayList enabled, disabled;
		private ProgressChangedEvent _pcEvent;

		/// <summary>
		/// Count of processed packages, set at the end of ReloadFiles; the list-filling constructor
		/// loops up to it.
		/// </summary>
		public int nFiles;
		private struct Data
		{
			public string enabledPath;
			public S2CPackageList files;
			public System.Collections.Hashtable packages; //hash table of packages for checking md5
		}

		private Data dataControl;
		/// <summary>
		/// Maps an object guid to its S2Object; only object and recolor packages are put here.
		/// </summary>
		public System.Collections.Hashtable objects;
		public System.Collections.Hashtable clothes;
		public System.Collections.Hashtable makeups;
		public System.Collections.Hashtable careers;
		public System.Collections.Hashtable foods;
		public System.Collections.Hashtable hacks;
				
		/// <summary>
		/// Uses the Downloads folder and always scans recursively. The packages and objects tables
		/// are created before ReloadFiles because it clears them.
		/// </summary>
		public S2CINPackageDirectory(ProgressChangedEvent pcEvent)
		{			
			_pcEvent = pcEvent;
			
			dataControl.enabledPath = S2.Sims2Directories.Downloads;


			dataControl.packages = new Hashtable();
			objects = new Hashtable();
			
			this.ReloadFiles(true);
		}

		/// <summary>
		/// Loads a folder's .package (enabled) and .off (disabled) files, with its subfolders'
		/// when recursive, and fills the list with them.
		/// </summary>
		public S2CINPackageDirectory(string path, ListView list, bool recursive)
		{
			// An empty handler lets ProcessFiles report progress without a null check.
			_pcEvent = delegate { };
			dataControl.enabledPath = path;
			dataControl.packages = new Hashtable();
			objects = new Hashtable();
			this.ReloadFiles(recursive);

			S2CPackage.browsePath = path;
			Config.updatingFilelist = true;
			list.Items.Clear();
			// Items follow processing order, so item i shows the same package as GetFileName(i).
			for (int i = 0; i < nFiles; i++)
			{
				list.Items.Add(this[i].GetItem());
			}
			Config.updatingFilelist = false;
		}

		private S2CPackage this[int index]
		{
			get { return dataControl.files[index]; }
		}

		/// <summary>
		/// Reads the whole file into one array sized from its length, which S2CPackage receives
		/// along with the path.
		/// </summary>
		private byte[] RawFile(string fileName)
		{
			FileInfo fi = new FileInfo(fileName);
			FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read); //we might as well needed it for MD5
			byte[] raw = new byte[fi.Length];
			fs.Read(raw, 0, (int) fi.Length);
			fs.Close();
			return raw;
		}

		private void AddFile(string file, bool _enabled)
		{
			// A file that can't be opened throws here, where the caller asks whether to skip it.
			new FileStream(file, FileMode.Open, FileAccess.Read).Close();
			if (_enabled)
				enabled.Add(file);
			else
				disabled.Add(file);
		}

		private void ProcessFile(string file, bool _enabled)
		{
			S2CPackage package = new S2CPackage(RawFile(file), file);
			package.enabled = _enabled;
			// Every package goes into the list, duplicates included.
			dataControl.files.Add(package);
        
			// deletion and moving of files might invalidate our hashtable
			if (dataControl.packages.Contains(package.md5))
			{	//we have duplicated file here
				(dataControl.packages[package.md5] as S2CPackage).duplicated = true; //original package is duplicated
				package.duplicated = true;
			}			
			else
			{
				// Only the first package seen with a given md5 is stored; a third identical file
				// is matched against that first one, so all copies end up flagged.
				dataControl.packages.Add(package.md5, package);
			}

			// Package types other than these two stay in the file list but are not grouped.
			switch (package.info.packageType)
			{
				case PackageTypes.ptObject:
					uint guid = (package.info as S2CObjectPackageInfo)._guid;
					if (objects.Contains(guid))
					{
						S2Object mod = objects[guid] as S2Object;
						// AddPackage replaces the stored package, so the last object package
						// processed with this guid is kept; an entry made earlier for a recolor
						// keeps its recolors.
						mod.AddPackage(package);
					}
					else
					{
						this.objects.Add(guid, new S2Object(package));
					}
					break;

				// A recolor can arrive before its object, since enabled files come first and
				// folder order decides the rest; the entry made here is completed by AddPackage if
				// the object package turns up later.
				case PackageTypes.ptRecolor:
					guid = (package.info as S2CObjectPackageInfo)._guid;
					if (objects.Contains(guid))
					{						
						S2Object mod = objects[guid] as S2Object;
						mod.AddRecolor(package);
					}
					else
					{
						S2Object mod = null;
						// When the guid is in the store's object table, the entry is named from it
						// and marked original; otherwise it keeps the "Missing object" name set by
						// the S2Object constructor.
						if (PackageStore.objdHT.Contains(guid))
						{
							//add original object data						
							mod = new S2Object(guid);
							maxisObject stObj = PackageStore.objdHT[guid] as maxisObject;
							mod._original = true;
							mod._info.name = stObj.ObjectName;
							mod._info.description = "Original object";
							mod.AddRecolor(package);							
							this.objects.Add(guid, mod);
						}
						else
						{
							mod = new S2Object(guid);
							mod.AddRecolor(package);
							this.objects.Add(guid, mod);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Recursively load files from path.
		/// </summary>
		/// <param name="path">Path of the directory that should be loaded.</param>
		/// <param name="recursive"></param>
		/// <returns></returns>
		private bool LoadFilesFromPath(string path, bool enabled, bool recursive)
		{
			if (path.Length >= 248) //max folder path is 255 (-7 for package file + \ between folder and package)
			{				
				string sError = path + "\n\nPath too long. Must be less than 248 characters.\n\nSkipping folder.\n\nDo you want to continue?";
				DialogResult dr = MessageBox.Show(sError, "Sims2Pack Clean Installer Error!", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
				if (DialogResult.No == dr)
					return false;
				else
					return true;
			}

			if (recursive)
			{			
				string[] directories = System.IO.Directory.GetDirectories(path);
				foreach(string dir in directories)
				{
					if (!this.LoadFilesFromPath(dir, enabled, recursive))
					//if something happened when loading, return false
						return false;
				}
			}

			// The extension alone decides the state: .package files are added as enabled, .off
			// files as disabled.
			string[] files = System.IO.Directory.GetFiles(path, "*.package");
			StringCollection noLoadFiles = new StringCollection();
			foreach (string file in files)
			{
				try 
				{
					this.AddFile(file, true);					
				}				
				catch (Exception e)
				{
					string err = file + "\n\n" + e.Message + "\n\nSkipping file.\n\nDo you want to continue?";
					DialogResult dr = MessageBox.Show(err, "Sims2Pack Clean Installer Error", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
					if (DialogResult.No == dr)
					{
						return false;						
					}
				}
			}
			
			files = System.IO.Directory.GetFiles(path, "*.off");
			foreach (string file in files)
			{
				try 
				{
					this.AddFile(file, false);					
				}				
				catch (Exception e)
				{
					string err = file + "\n\n" + e.Message + "\n\nSkipping file.\n\nDo you want to continue?";
					DialogResult dr = MessageBox.Show(err, "Sims2Pack Clean Installer Error", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
					if (DialogResult.No == dr)
					{
						return false;						
					}
				}
			}
			if (noLoadFiles.Count > 0)
			{
				string err = "There were some files which couldn't be read:";
				foreach (string file in noLoadFiles)
				{
					err = err + "\n" + file;
				}
				MessageBox.Show(err);
			}
			return true;
		}

		/// <summary>
		/// Reports each file before processing it; every stepping-th file also advances the
		/// position, which starts at 20. With 400 files stepping is 5, so the position climbs one
		/// step per five files, from 20 to 100. Under 80 files stepping is 0 and the position
		/// advances on every file.
		/// </summary>
		private void ProcessFiles()
		{
			int filesToProc = enabled.Count + disabled.Count;
			int stepping = filesToProc / 80; //update every n-th file of the total
			int stepper = stepping;
			int pos = 20;
			foreach(string file in enabled)
			{				
				stepper--;
				_pcEvent("Processing " + System.IO.Path.GetFileNameWithoutExtension(file), pos);				
				this.ProcessFile(file, true);						
				if (stepper <= 0)
				{
					stepper = stepping;
					_pcEvent("Processing " + System.IO.Path.GetFileNameWithoutExtension(file), pos++);																		
				}
			}

			foreach(string file in disabled)
			{				
				stepper--;
				_pcEvent("Processing " + System.IO.Path.GetFileNameWithoutExtension(file), pos);
				this.ProcessFile(file, false);								
				if (stepper <= 0)
				{
					stepper = stepping;
					_pcEvent("Processing " + System.IO.Path.GetFileNameWithoutExtension(file), pos++);					
				}
			}
		}

		public void ReloadFiles(bool recursive)
		{
			enabled = new ArrayList();			
			disabled = new ArrayList();

			// The file list, the md5 table and the objects table are rebuilt on every reload.
			dataControl.files = new S2CPackageList();
			dataControl.packages.Clear();
			objects.Clear();
						
			// The scan's result is not checked, so files gathered before a No answer are still
			// processed.
			LoadFilesFromPath(dataControl.enabledPath, true, recursive);

			//now load package files
			this.ProcessFiles();
			nFiles = dataControl.files.Count;
		}

		/// <summary>
		/// The index follows processing order: all enabled files first, then disabled ones.
		/// </summary>
		public string GetFileName(int index)
		{
			return dataControl.files[index].fileName;
		}
	}
}
