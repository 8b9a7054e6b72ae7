/*
 * Scans a folder tree and groups files that share a file name. The most recently written member of
 * each group is the source to copy over the others. Files whose full path contains an exclusion
 * substring are skipped. With the localize check on, files under a Localize folder only group with
 * others under the same three-character subfolder. BuildFileData must run first. ShowReplaceFiles
 * then lists pending copies without touching files, ReplaceFiles copies and records them, and
 * BuildLogFile writes those records to a text file in the scanned folder.
 */
using System;
using System.Collections;
using System.IO;
using UnityEditor;
using UnityEngine;

public class FileReplacerRecent {

	
    /// <summary>
    /// Root folder given to BuildFileData; BuildLogFile writes ReplaceFiles.txt directly inside it.
    /// </summary>
    private string _currentPath;
    /// <summary>
    /// One slot per file found, left null for excluded files so the indices still follow the scan.
    /// </summary>
    private FileData[] _fileDataArray;
    private FileSet[] _fileSetArray;
    /// <summary>
    /// ReplaceLogData entries that ReplaceFiles appends and BuildLogFile writes out.
    /// </summary>
    private ArrayList _replaceLogDataArray = new ArrayList();
    /// <summary>
    /// Substrings tested against each file's full path; a single match excludes the file.
    /// </summary>
    private ArrayList _exceptionArray = new ArrayList();
    private bool _checkLocalizeDir = true;

    /// <summary>
    /// Matching is by substring, so ".mat" also excludes a name like "a.material", and a folder
    /// whose name contains "_Guide" excludes everything beneath it.
    /// </summary>
    public FileReplacerRecent() {
        _exceptionArray.Add("_Guide");
        _exceptionArray.Add("_Screenshot");
        _exceptionArray.Add("8_Promo Shot");
        _exceptionArray.Add(".meta");
        _exceptionArray.Add(".prefab");
        _exceptionArray.Add(".mat");
    }

    public void AddException(string exceptName) {
        _exceptionArray.Add(exceptName);
    }

    /// <summary>
    /// When off, BuildFileSet groups every file by name alone and ignores Localize folders.
    /// </summary>
    public void SetCheckLocalizeDir(bool check) {
        _checkLocalizeDir = check;
    }

    /// <summary>
    /// Returns false without changing any state when the folder does not exist; otherwise it
    /// replaces the file list and the groups.
    /// </summary>
    public bool BuildFileData(string path) {
        if (!Directory.Exists(path)) {
            Console.WriteLine("해당 경로가 존재하지 않습니다. 다시 시도해 주세요.");
            return false;
        }

        _currentPath = path;
        DirectoryInfo info = new DirectoryInfo(path);
        FileInfo[] fileInfoArray = info.GetFiles("*", SearchOption.AllDirectories);



        _fileDataArray = new FileData[fileInfoArray.Length];

        for (int i = 0; i < _fileDataArray.Length; i++) {
            FileInfo curInfo = fileInfoArray[i];

            bool isException = false;

            foreach (string exceptFullName in _exceptionArray) {
                if (curInfo.FullName.Contains(exceptFullName)) {
                    isException = true;
                    break;
                }
            }

            if (isException) {
                _fileDataArray[i] = null;
            }
            else {
                FileData fileData = new FileData();
                fileData.fullPath = curInfo.FullName;
                fileData.fileName = curInfo.Name;
                fileData.modifyTime = curInfo.LastWriteTime;

                _fileDataArray[i] = fileData;
            }
        }

        // Grouping must follow, since the show, replace and log steps all read _fileSetArray.
        BuildFileSet();

        return true;
    }

    /// <summary>
    /// Sets are matched in creation order, and a set's srcFileFullPath is its first member's path
    /// until the sort at the end. A file under Localize joins only a set whose first path is also
    /// under Localize, with the same three characters after the last Localize separator. Any other
    /// file joins the first set with its name, whatever that set's path. For example,
    /// Localize/kor/a.png and Localize/eng/a.png land in separate sets, while Art/a.png joins
    /// whichever a.png set came first.
    /// </summary>
    private void BuildFileSet() {
        // The Localize folder between the platform's separators, as FileInfo.FullName writes them.
        string withLocalizeStr = Path.DirectorySeparatorChar + "Localize" + Path.DirectorySeparatorChar;

        ArrayList fileSetList = new ArrayList();

        foreach (FileData curFileData in _fileDataArray) {
            if (curFileData == null)
                continue;

            bool findSet = false;

            if (_checkLocalizeDir && curFileData.fullPath.Contains(withLocalizeStr)) {
                foreach (FileSet fileSet in fileSetList) {
                    if (fileSet.fileName.Equals(curFileData.fileName)) {
                        if (!fileSet.srcFileFullPath.Contains(withLocalizeStr))
                            continue;
                        if (_checkLocalizeDir && fileSet.srcFileFullPath.Contains(withLocalizeStr)) {
                            string fileLocalStr =
                                curFileData.fullPath.Substring(
                                    curFileData.fullPath.LastIndexOf(withLocalizeStr) + withLocalizeStr.Length, 3);
                            string setLocalStr =
                                fileSet.srcFileFullPath.Substring(
                                    fileSet.srcFileFullPath.LastIndexOf(withLocalizeStr) + withLocalizeStr.Length, 3);
                            if (!fileLocalStr.Equals(setLocalStr)) {
                                continue;
                            }
                        }

                        fileSet.tmpFileArray.Add(curFileData);
                        findSet = true;
                        break;
                    }
                }
            }
            else {
                foreach (FileSet fileSet in fileSetList) {
                    if (fileSet.fileName.Equals(curFileData.fileName)) {
                        fileSet.tmpFileArray.Add(curFileData);
                        findSet = true;
                        break;
                    }
                }
            }

            // No set matched, so the file starts a new one as its first member.
            if (!findSet) {
                FileSet newSet = new FileSet();
                newSet.fileName = curFileData.fileName;
                newSet.srcFileFullPath = curFileData.fullPath;
                newSet.tmpFileArray = new ArrayList();
                newSet.tmpFileArray.Add(curFileData);

                fileSetList.Add(newSet);
            }
        }

        int k = 0;
        _fileSetArray = new FileSet[fileSetList.Count];
        foreach (FileSet curFileSet in fileSetList) {
            // Sorting newest first puts the source at index 0, and destFileArray keeps it there,
            // which is why both copy loops start at 1.
            FileData[] fileDatas = curFileSet.tmpFileArray.ToArray(typeof(FileData)) as FileData[];

            Array.Sort(fileDatas, CompareFunc);
            curFileSet.srcFileFullPath = fileDatas[0].fullPath;
            curFileSet.srcModifyTime = fileDatas[0].modifyTime;
            curFileSet.destFileArray = fileDatas;

            _fileSetArray[k++] = curFileSet;
        }
    }

    /// <summary>
    /// Compares b to a, so the sort is descending by last write time.
    /// </summary>
    private int CompareFunc(FileData a, FileData b) {
        return b.modifyTime.CompareTo(a.modifyTime);
	}

    /// <summary>
    /// Dry run that prints, per set, the source and each member whose write time differs from it,
    /// or a note when none differ.
    /// </summary>
    public void ShowReplaceFiles() {
        Console.WriteLine("Start Show ReplaceFiles......\n");
        bool nothingChanged = true;
        foreach (FileSet curFileSet in _fileSetArray) {
            bool showTitle = true;
            for (int i = 1; i < curFileSet.destFileArray.Length; i++) {
                FileData curFileData = curFileSet.destFileArray[i];
                // An equal write time counts as already matching the source, so that member is
                // left alone.
                if (curFileData.modifyTime.Equals(curFileSet.srcModifyTime))
                    continue;

                if (showTitle) {
                    Console.WriteLine("Source: " + curFileSet.srcFileFullPath);
                    showTitle = false;
                }

                nothingChanged = false;
                Console.WriteLine("Replaced: " + curFileData.fullPath);
            }
        }

        if (nothingChanged) {
            Console.WriteLine("*** Nothing Changed!!\n");
        }

        Console.WriteLine("Finished Show ReplaceFiles......");
    }

    /// <summary>
    /// Deletes any earlier log, then appends a header, one block per logged set listing the source
    /// and destinations with their times, and a footer.
    /// </summary>
    public void BuildLogFile() {
        string logPath = _currentPath + "/ReplaceFiles.txt";
        File.Delete(logPath);

        File.AppendAllText(logPath, "====== Repalce Log Start ======\r\n");
        foreach (ReplaceLogData logData in _replaceLogDataArray) {
            File.AppendAllText(logPath, "** Src: " + logData.srcFileName + "     - " + logData.srcModifyTime);

            foreach (FileData destData in logData.destFileDataArray) {
                File.AppendAllText(logPath, "\r\n* Dest: " + destData.fullPath + "     - " + destData.modifyTime);
            }

            File.AppendAllText(logPath, "\r\n-------------------------\r\n");
        }
        File.AppendAllText(logPath, "======= Repalce Log End =======");
    }

    public void ReplaceFiles() {
        if (_fileDataArray == null || _fileSetArray == null) {
            Console.WriteLine("파일 데이터가 존재하지 않습니다.");
            return;
        }

        foreach (FileSet curFileSet in _fileSetArray) {
            ReplaceLogData logData = new ReplaceLogData();
            logData.srcFileName = curFileSet.srcFileFullPath;
            logData.srcModifyTime = curFileSet.srcModifyTime;

            for (int i = 1; i < curFileSet.destFileArray.Length; i++) {
                FileData curFileData = curFileSet.destFileArray[i];

                if (curFileData.modifyTime.Equals(curFileSet.srcModifyTime))
                    continue;

                File.Copy(curFileSet.srcFileFullPath, curFileData.fullPath, true);
                logData.destFileDataArray.Add(curFileData);
            }

            // Only sets with at least one copy are kept for the log.
            if (logData.destFileDataArray.Count != 0)
                _replaceLogDataArray.Add(logData);
            else
                logData = null;
        }
    }

    /// <summary>
    /// Record of one set's copies: the source path and time, and the FileData of each overwritten
    /// file.
    /// </summary>
    public class ReplaceLogData {
        public string srcFileName;
        public DateTime srcModifyTime;
        public ArrayList destFileDataArray = new ArrayList();
    }

    /// <summary>
    /// tmpFileArray collects members while grouping; destFileArray holds the same members sorted
    /// newest first, with the source at index 0.
    /// </summary>
    public class FileSet {
        public string fileName;
        public string srcFileFullPath;
        public DateTime srcModifyTime;
        public ArrayList tmpFileArray;
        public FileData[] destFileArray;
    }

    public class FileData {
        public string fileName;
        public string fullPath;
        public DateTime modifyTime;
    }
}
