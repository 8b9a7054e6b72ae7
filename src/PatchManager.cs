/*
 * Downloads and installs resource patches. A coroutine waits for device login, then reads a patch
 * header whose URL gives both the patch base address and the resource version. In its asset bundle
 * branch it works out which bundles changed between the local and server versions. The plan is
 * saved to a download list file and finished entries go to a complete list file, so an interrupted
 * patch can resume. Group archives are downloaded one at a time, and each is decompressed by a
 * Worker thread that appends to the complete list. Message boxes pause the coroutine through a
 * shared flag that their callbacks clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using System;
using System.IO;
using System.Security.Cryptography;

using System.Threading;
using JsonFx.Json;

/// <summary>
/// Singleton component whose progress fields belong to one run of PatchProcess and are read through
/// GetUpdatePatchValue while that coroutine runs.
/// </summary>
public class PatchManager : Singleton<PatchManager> {
    public AssetBundleManager assetBundleManager;

    /// <summary>
    /// Counts of planned and finished entries for the current download pass; the planned count is
    /// taken from the plan after entries already finished in an earlier run are removed.
    /// </summary>
    private int _mustPatchAssetBundleCount = 0;
    private int _completePatchAssetBundleCount = 0;

    /// <summary>
    /// Byte totals matching those counts; GetUpdatePatchValue reports their ratio, so progress is
    /// measured by size rather than by file count.
    /// </summary>
    private long _mustPatchAssetBundleSize = 0;
    private long _completePatchAssetBundleSize = 0;

	private int patchError = 0;

    /// <summary>
    /// The first name is used both for the local copy of the version list and for the one fetched
    /// from the server; the second is only fetched from the server.
    /// </summary>
    public static string PatchVersionListFileName = "PatchVersionList.txt";
    public static string CompletePatchAssetBundleListFileName = "CompletePatchAssetBundleList.txt";

    /// <summary>
    /// Both files are local bookkeeping for a download in progress: the first holds the saved plan,
    /// the second gains one JSON line per finished archive, and both are deleted once patching
    /// finishes.
    /// </summary>
    public static string PatchDownloadListFileName = "PatchDownloadList.txt";
    public static string CompleteDownloadListFileName = "CompleteDownloadList.txt";

    /// <summary>
    /// Set false when PatchProcess starts and true only at its very end, after the resource version
    /// has been stored.
    /// </summary>
    public bool IsPatchComplete = false;

	/// <summary>
	/// Holds the request currently in flight so other code can read it; it is cleared between
	/// downloads and after the download loop.
	/// </summary>
	public WWW CurrentWWW = null;

    /// <summary>
    /// Taken from the last path segment of the patch header URL, saved in PlayerPrefs and appended
    /// to the game version string.
    /// </summary>
    public int ResourceVersion = 0;

    protected override void Awake()
    {
		// PlayerPrefs.GetInt gives 0 when the key was never saved, so a first launch starts at
		// resource version 0.
		ResourceVersion = PlayerPrefs.GetInt("ResourceVersion");
        base.Awake();
    }
		

    /// <summary>
    /// Replaced by latestVersion from the local version list file when that file exists; every
    /// comparison with server versions uses this value.
    /// </summary>
    private string _currentVersion = "0.0.0";

    /// <summary>
    /// Shape of the patch header JSON; url becomes the base address that all later patch requests
    /// are built on.
    /// </summary>
    public class PatchHeader
    {
		public string url;
    }

    /// <summary>
    /// Raised while a message box is open; the box callbacks clear it, and the waiting loops in
    /// Retry and PatchProcess yield until they do.
    /// </summary>
    bool _isShowMessageBox = false;

    /// <summary>
    /// Shared between the coroutine and worker threads, so every add or scan takes a lock on the
    /// list itself.
    /// </summary>
    public List<Worker> workerThreads = new List<Worker>();
    /// <summary>
    /// Decompresses one downloaded archive on its own thread and records the entry in the complete
    /// list once extraction succeeds.
    /// </summary>
    public class Worker
    {
        int _progress = 0;
        string _zipArchive;
        string _outPath;
        string _completeDownloadListPath;
        /// <summary>
        /// JSON of the downloaded entry, written as one line so TryGetCompleteDownloadList can read
        /// it back line by line.
        /// </summary>
        string _strPatchAssetBundleLatest;
        object lockObj = new UnityEngine.Object();
        public Thread thread = null;

        public Worker(string zipArchive, string outPath, string completeDownloadListPath, string strPatchAssetBundleLatest)
        {

            _zipArchive = zipArchive;
            _outPath = outPath;
            _completeDownloadListPath = completeDownloadListPath;
            _strPatchAssetBundleLatest = strPatchAssetBundleLatest;
        }



        /// <summary>
        /// A result of 1 from lzip.decompress_File counts as success: the archive is deleted and
        /// its entry appended. Any other result starts a new Worker with the same arguments and
        /// registers it in the singleton's workerThreads, so the wait loop in PatchProcess keeps
        /// waiting for it.
        /// </summary>
        public void DoWork()
        {

            lock (lockObj)
            {
                int check = lzip.decompress_File(_zipArchive, _outPath, ref _progress);
                if (check == 1)
                {
                    if (File.Exists(_zipArchive))
                    {
                        File.Delete(_zipArchive);
                    }

                    // The entry is appended only after extraction, so a run interrupted before
                    // this point leaves it unrecorded and the next run downloads it again.
                    File.AppendAllText(_completeDownloadListPath, _strPatchAssetBundleLatest + "\n");
                }
                else
                {
                    Worker worker = new Worker(_zipArchive, _outPath, _completeDownloadListPath, _strPatchAssetBundleLatest);
                    Thread th = new Thread(new ThreadStart(worker.DoWork));
                    th.Start();
                    worker.thread = th;
                    lock (Singleton<PatchManager>.Instance.workerThreads)
                    {
                        Singleton<PatchManager>.Instance.workerThreads.Add(worker);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Returns true only when the saved plan was built for the same version and the same ordered
    /// list of update versions; a different count or any different element returns false, which
    /// makes PatchProcess build a new plan. A missing file also returns false with the out value
    /// left null.
    /// </summary>
    public bool TryGetPatchDownloadList(string patchDownloadListFilePath, string latesteVersion, List<string> updatePatchVersionList, out PatchDownloadList patchDownloadList)
    {
        patchDownloadList = null;

        if (File.Exists(patchDownloadListFilePath) == false)
        {
            return false;
        }

        string readFile = File.ReadAllText(patchDownloadListFilePath);


        patchDownloadList = JsonReader.Deserialize<PatchDownloadList>(readFile);

        if (string.Compare(patchDownloadList.latestVersion, latesteVersion) != 0)
        {
            return false;
        }

        if (patchDownloadList.updatePatchVersionList.Count != updatePatchVersionList.Count)
        {
            return false;
        }

        for (int i = 0; i < updatePatchVersionList.Count; i++)
        {
            if (string.Compare(patchDownloadList.updatePatchVersionList[i], updatePatchVersionList[i]) != 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Both list files are cleared first so entries finished under an older plan are not subtracted
    /// from this one. The path must contain a '/', because the folder to create is everything
    /// before the last one.
    /// </summary>
    public PatchDownloadList MakeDownloadListFile(string patchDownloadListFilePath, string completeDownloadListFilePath, int downloadPatchAssetBundleType, string latestVersion, List<string> updatePatchVersionList, List<PatchAssetBundleLatest> patchAssetBundleLatestList)
    {
        //파일을 처음 받는거면 이전것들은 지운다.
        DeleteDownloadFileLists(patchDownloadListFilePath, completeDownloadListFilePath);

        string filePath = patchDownloadListFilePath.Substring(0, patchDownloadListFilePath.LastIndexOf('/'));
        if (Directory.Exists(filePath) == false)
        {
            Directory.CreateDirectory(filePath);
        }

        PatchDownloadList patchDownloadList = new PatchDownloadList();
        patchDownloadList.latestVersion = latestVersion;
        patchDownloadList.updatePatchVersionList = updatePatchVersionList;
        patchDownloadList.downloadPatchAssetBundleType = downloadPatchAssetBundleType;
        // For the group download type this list holds group archives rather than single bundles.
        patchDownloadList.patchAssetBundleLatestList = patchAssetBundleLatestList;

        string str = JsonWriter.Serialize(patchDownloadList);

        File.WriteAllText(patchDownloadListFilePath, str);


        return patchDownloadList;
    }

    /// <summary>
    /// Each line of the complete list is one serialized PatchAssetBundleLatest, as written by
    /// Worker.DoWork. The out list is empty, not null, when the file is missing.
    /// </summary>
    public bool TryGetCompleteDownloadList(string completeDownloadListFilePath, out List<PatchAssetBundleLatest> completePatchAssetBundleLatestList)
    {
        completePatchAssetBundleLatestList = new List<PatchAssetBundleLatest>();

        if (File.Exists(completeDownloadListFilePath) == false)
        {
            return false;
        }

        string[] arrStr = File.ReadAllLines(completeDownloadListFilePath);

        for (int i = 0; i < arrStr.Length; i++)
        {
            completePatchAssetBundleLatestList.Add(JsonReader.Deserialize<PatchAssetBundleLatest>(arrStr[i]));
        }

        return true;
    }



    /// <summary>
    /// Returns finished bytes over planned bytes, so 3 MB done out of 12 MB gives 0.25; the count
    /// check returns 0 before any plan exists.
    /// </summary>
    public float GetUpdatePatchValue()
    {
        if (_mustPatchAssetBundleCount == 0)
        {
            return 0.0f;
        }


        return (float)_completePatchAssetBundleSize / (float)_mustPatchAssetBundleSize;
    }

    /// <summary>
    /// Invoked by name from the message box; clearing the flag lets Retry finish, after which the
    /// caller repeats the failed request.
    /// </summary>
    void OnRetryYes(UI_MessageBox msgBox)
    {
        _isShowMessageBox = false;

        msgBox.Hide();

    }

    /// <summary>
    /// Declining a retry ends the application instead of continuing the patch.
    /// </summary>
    void OnRetryNo(UI_MessageBox msgBox)
    {
        _isShowMessageBox = false;


        Singleton<UIManager>.Instance.ReleaseAskingTerminate();

        msgBox.Hide();

        Application.Quit();

    }

    /// <summary>
    /// Shows a retry box and yields every frame until OnRetryYes or OnRetryNo clears the flag. The
    /// flag is reset first, so the box is shown even if an earlier one left the flag set.
    /// </summary>
    IEnumerator Retry()
    {
        _isShowMessageBox = false;

        if (!_isShowMessageBox)
        {
            Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(3038), Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(1081), gameObject, MsgBoxYesNoType.Retry, "OnRetryYes", "OnRetryNo", true);
            _isShowMessageBox = true;
        }

        while (true)
        {
            if (_isShowMessageBox)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }
    }



    /// <summary>
    /// Shows a message and then yields forever, so any coroutine waiting on it stops at that point;
    /// nothing here ends the loop.
    /// </summary>
    IEnumerator QuitWait()
    {
        Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(31326), ((Component)Singleton<UIManager>.Instance).gameObject, "OnNoApplicationQuit", false);

        while (true)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Accepting the size prompt clears the flag, so PatchProcess leaves its wait loop and starts
    /// downloading.
    /// </summary>
    public void DownloadYes(UI_MessageBox msgBox)
    {
        msgBox.Hide();

        _isShowMessageBox = false;
    }

    /// <summary>
    /// Declining the download quits the application.
    /// </summary>
    public void DownloadNo(UI_MessageBox msgBox)
    {
        _isShowMessageBox = false;

        Singleton<UIManager>.Instance.ReleaseAskingTerminate();

        msgBox.Hide();

        Application.Quit();
    }

    /// <summary>
    /// Drives the whole patch: login wait, header fetch, version comparison, planning, downloading,
    /// waiting for decompression, saving the new version list and reloading data. It ends by
    /// storing the resource version and building the game version string.
    /// </summary>
    IEnumerator PatchProcess()
    {
        IsPatchComplete = false;
        

		CurrentWWW = null;

        // Nothing is requested until the device login is done; the check repeats once per frame.
        while (true)
        {
            if (Singleton<BenzeneManager>.Instance.IsDeviceLogin)
            {
                break;
            }
            yield return null;
        }

        // Check for Patch

        string localAssetBundlePath = AssetBundleManager.GetAssetBundlePath();
        string patchVersionListFilePath = localAssetBundlePath + "/" + PatchVersionListFileName;
        string patchDownloadListFilePath = localAssetBundlePath + "/" + PatchDownloadListFileName;
        string completeDownloadListFilePath = localAssetBundlePath + "/" + CompleteDownloadListFileName;

        // Starting URL from config; the header fetched from it replaces this with the actual patch
        // base URL.
        string benzenePatchUrl = Benzene.Instance.GetConfigData("patch");

		int resourceVer = 0;
		// Repeats until the header arrives: an error shows the retry box and loops again, and a
		// request that is not done also loops.
		while (true)
		{
			WWW wwwPatchHeader = new WWW(benzenePatchUrl + "patch_header_aos.json");
			CurrentWWW = wwwPatchHeader;
			yield return wwwPatchHeader;

			bool exit = false;
			if (wwwPatchHeader.error != null)
			{
                yield return StartCoroutine(Retry());
            }
            else if (wwwPatchHeader.isDone)
			{
				string strPatchHeader = wwwPatchHeader.text;
				PatchHeader patchHeader = JsonReader.Deserialize<PatchHeader>(strPatchHeader);
				benzenePatchUrl = patchHeader.url;

				// Searching back from Length-2 skips a trailing slash: for "a/57/" the previous
				// slash is at index 1, so lastIdx is 2, and the substring drops the final
				// character, giving "57". With no earlier slash lastIdx is 0 and resourceVer stays
				// 0; text that is not a number also gives 0.
				int lastIdx = benzenePatchUrl.LastIndexOf("/", benzenePatchUrl.Length-2) + 1;
				if (lastIdx > 0 && int.TryParse(benzenePatchUrl.Substring(lastIdx, benzenePatchUrl.Length - lastIdx - 1), out resourceVer) == false)
				{
					resourceVer = 0;
				}

				exit = true;
			}

			// The request is disposed on every pass, whether it failed or succeeded.
			wwwPatchHeader.Dispose();

			if (exit)
			{
				break;
			}
		}

        bool useAssetBundle = false;    // always false

        if (useAssetBundle == true)
        {
            // Server layout: a platform folder holding separate folders for version lists, single
            // bundles and group archives.
            string patchUrl = benzenePatchUrl + BaseLoader.GetPlatformFolderForAssetBundles(Application.platform) + "/";

            string patchVersionListUrl = patchUrl + "PatchVersionList/";
            string patchAssetBundleUrl = patchUrl + "PatchAssetBundle/";
            string patchAssetBundleGroupUrl = patchUrl + "PatchAssetBundleGroup/";


            // load patchVersionList

            if (File.Exists(patchVersionListFilePath))
            {
                // The local list is the one saved after the last finished patch, so its
                // latestVersion is the version this device already has; without the file the
                // device counts as version 0.0.0.
                string bytes = File.ReadAllText(patchVersionListFilePath);
                PatchVersionList localPatchVersionList = JsonReader.Deserialize<PatchVersionList>(bytes);
                _currentVersion = localPatchVersionList.latestVersion;
            }
            else
            {
                _currentVersion = "0.0.0";
            }


            // check File is Exist

            PatchVersionList patchVersionList = null;

            // Same fetch-and-retry loop as for the header; only a successful response ends it.
            while (true)
            {
                string escapeURL = EscapeURLReplaceSpace(PatchVersionListFileName);

                WWW wwwPatchVersionList = new WWW(patchVersionListUrl + escapeURL);
				CurrentWWW = wwwPatchVersionList;
                yield return wwwPatchVersionList;

                bool exit = false;
                if (wwwPatchVersionList.error != null)
                {
                    yield return StartCoroutine(Retry());
                }
                else if (wwwPatchVersionList.isDone)
                {
                    string strPatchVersionList = wwwPatchVersionList.text;

                    patchVersionList = JsonReader.Deserialize<PatchVersionList>(strPatchVersionList);

                    exit = true;
                }

                wwwPatchVersionList.Dispose();

                if (exit)
                {
                    break;
                }
            }

            if (patchVersionList != null)
            {
                // Server versions newer than _currentVersion; an empty list skips all downloading
                // and goes straight to manifest loading.
                List<string> updatePatchVersionList = MakeUpdatePatchVersionList(patchVersionList);
                if (updatePatchVersionList.Count > 0)
                {


                    //Delete leftover zip downloads
                    String zipPath = AssetBundleManager.GetAssetBundlePath();

                    // Every .zip directly in the bundle folder is deleted before planning, so
                    // archives left by an earlier run are not reused.
                    if (Directory.Exists(zipPath))
                    {

                        string[] fileEntries = Directory.GetFiles(zipPath, "*" + ".zip");
                        foreach (string fileName in fileEntries)
                        {
                            File.Delete(fileName);
                        }
                    }



                    // Check the State of Files...
                    PatchDownloadList patchDownloadList = null;


                    // A saved plan for the same versions is reused unchanged, so the complete list
                    // can subtract what an interrupted run already finished.
                    if (TryGetPatchDownloadList(patchDownloadListFilePath, _currentVersion, updatePatchVersionList, out patchDownloadList))
                    {
                        //저장된 파일이 최신버전에 대한 리스트라면.

                        // 이후 Process를 진행한다.
                    }
                    else
                    {
                        //최신버젼에 대해 다운 받아준다.
                        List<PatchAssetBundleList> updatePatchAssetBundleList = new List<PatchAssetBundleList>();

                        // Fetches the bundle list of each update version in order; on an error i
                        // is decremented before continue, so the same version is fetched again
                        // after the retry box.
                        for (int i = 0; i < updatePatchVersionList.Count; i++)
                        {
                            string escapeURL = EscapeURLReplaceSpace("PatchAssetBundleList_" + updatePatchVersionList[i] + ".txt");

                            WWW wwwPatchAssetBundleList = new WWW(patchVersionListUrl + escapeURL);
							CurrentWWW = wwwPatchAssetBundleList;
                            yield return wwwPatchAssetBundleList;


                            PatchAssetBundleList patchAssetBundleList = null;
                            // 없는 파일 받아오는 중에 에러 발생 시 다시 시도 한다.
                            if (wwwPatchAssetBundleList.error != null)
                            {
                                yield return StartCoroutine(Retry());
                                i--;

                                wwwPatchAssetBundleList.Dispose();

                                continue;
                            }
                            else if (wwwPatchAssetBundleList.isDone)
                            {
                                patchAssetBundleList = JsonReader.Deserialize<PatchAssetBundleList>(wwwPatchAssetBundleList.text);
                                updatePatchAssetBundleList.Add(patchAssetBundleList);

                                wwwPatchAssetBundleList.Dispose();
                            }
                        }

						// latest patch version에서 group을 가지고 온다.

						Dictionary<int, PatchAssetBundleLatest> dicPatchAssetBundleGroup = new Dictionary<int, PatchAssetBundleLatest>();

						// Group entries come from the newest version's list and are marked latest.
						List<PatchAssetBundle> patchAssetBundleGroupList = updatePatchAssetBundleList[updatePatchAssetBundleList.Count - 1].patchAssetBundleGroups;
						for (int i = 0; i < patchAssetBundleGroupList.Count; i++)
						{
							dicPatchAssetBundleGroup.Add(patchAssetBundleGroupList[i].group, new PatchAssetBundleLatest(patchAssetBundleGroupList[i], true));
						}


                        // 총 파일 리스트와 삭제된 파일리스트를 만든다.
                        Dictionary<string, PatchAssetBundleLatest> dicRemoveAssetBundle = null;
                        // Walks the lists from oldest to newest, so the newest add or remove of
                        // each key wins; removed keys come back in dicRemoveAssetBundle.
                        Dictionary<string, PatchAssetBundleLatest> dicDownloadPatchAssetBundle = MakeUpdatePatchAssetBundleList(updatePatchAssetBundleList, out dicRemoveAssetBundle);

                        if (dicRemoveAssetBundle != null)
                        {
                            // Files of removed keys are deleted from disk right away, before any
                            // download starts.
                            foreach (KeyValuePair<string, PatchAssetBundleLatest> removeAssetBundle in dicRemoveAssetBundle)
                            {
                                //remove file
                                string fullPath = localAssetBundlePath + "/" + removeAssetBundle.Value.key;
                                if (File.Exists(fullPath) == true)
                                {
                                    File.Delete(fullPath);
                                }
                            }
                        }
            


                        // Entries last changed in an older version have latest false; their group
                        // number is taken from the server's complete list instead of their own
                        // data.
                        List<PatchAssetBundleLatest> downloadPatchAssetBundleList = dicDownloadPatchAssetBundle.Values.ToList<PatchAssetBundleLatest>();

                        // 아래 같은 경우 CompletePatchAssetBundleList.txt 파일에서 해당 파일을 찾아 update 해줘야한다.
                        List<int> convertPatchAssetBundleIdxs = new List<int>();

                        bool requestCompleteAssetBundleList = false;


                        // latest == true인 파일은처음 부터 받아야된다.
                        // latest == true인 파일의 경우 미리 받아놓은 group파일로 부터 json 데이터를 다시 가져와야한다.(group에 대한 올바른 정보를 얻기 위해서)

                        for (int i = 0; i < downloadPatchAssetBundleList.Count; i++)
                        {
                            if (downloadPatchAssetBundleList[i].latest == false)
                            {
                                if (requestCompleteAssetBundleList == false)
                                {

                                    requestCompleteAssetBundleList = true;
                                }

                                convertPatchAssetBundleIdxs.Add(i);
                            }
                        }

                        if (requestCompleteAssetBundleList == true)
                        {
                            CompletePatchAssetBundleList completePatchAssetBundleList = null;

                            // Fetch-and-retry loop again; it ends only on a successful response.
                            while (true)
                            {
                                string escapeURL = EscapeURLReplaceSpace(CompletePatchAssetBundleListFileName);
                                WWW wwwCompletePatchAssetBundleList = new WWW(patchVersionListUrl + escapeURL);
								CurrentWWW = wwwCompletePatchAssetBundleList;
                                yield return wwwCompletePatchAssetBundleList;

                                bool exit = false;
                                if (wwwCompletePatchAssetBundleList.error != null)
                                {
                                    yield return StartCoroutine(Retry());
                                }
                                else if (wwwCompletePatchAssetBundleList.isDone)
                                {

                                    string strCompletePatchAssetBundleList = wwwCompletePatchAssetBundleList.text;

                                    completePatchAssetBundleList = JsonReader.Deserialize<CompletePatchAssetBundleList>(strCompletePatchAssetBundleList);

                                    exit = true;
                                }

                                wwwCompletePatchAssetBundleList.Dispose();

                                if (exit)
                                {
                                    break;
                                }
                            }



                            if (completePatchAssetBundleList != null)
                            {
                                // A group's number is its position in the complete list plus one,
                                // so index 0 is group 1; groups already known from the newest
                                // version keep their entry and only missing numbers are added.
                                Dictionary<string, PatchAssetBundle> dicCompletePatchAssetBundle = new Dictionary<string, PatchAssetBundle>();
                                for (int i = 0; i < completePatchAssetBundleList.patchAssetBundleGroups.Count; i++)
                                {
                                    int groupNum = i + 1;

                                    if (!dicPatchAssetBundleGroup.ContainsKey(groupNum))
                                    {
                                        dicPatchAssetBundleGroup.Add(groupNum, new PatchAssetBundleLatest(completePatchAssetBundleList.patchAssetBundleGroups[i], true));
                                    }

                                    List<PatchAssetBundle> patchAssetBundleList = completePatchAssetBundleList.patchAssetBundleGroups[i].patchAssetBundles;
                                    for (int j = 0; j < patchAssetBundleList.Count; j++)
                                    {
                                        // Each key must appear only once across all groups, since
                                        // Dictionary.Add throws on a repeated key.
                                        dicCompletePatchAssetBundle.Add(patchAssetBundleList[j].key, patchAssetBundleList[j]);
                                    }
                                }

                                List<int> noExistFileIdx = new List<int>();
                                for (int i = 0; i < convertPatchAssetBundleIdxs.Count; i++)
                                {
                                    int idx = convertPatchAssetBundleIdxs[i];

                                    PatchAssetBundle patchAssetBundle = null;
                                    // Keys missing from the complete list get no group and are
                                    // dropped from the plan below.
                                    if (dicCompletePatchAssetBundle.TryGetValue(downloadPatchAssetBundleList[idx].key, out patchAssetBundle))
                                    {
                                        downloadPatchAssetBundleList[idx].group = patchAssetBundle.group;
                                    }
                                    else
                                    {
                                        //파일이 존재하지 않으면 오류라고 생각.
                                        noExistFileIdx.Add(idx);
                                    }
                                }

                                // Removal runs from the highest index down so lower indexes stay
                                // valid: with [2, 5], index 5 goes first, then 2.
                                for (int i = noExistFileIdx.Count - 1; i >= 0; i--)
                                {
                                    int idx = noExistFileIdx[i];
                                    downloadPatchAssetBundleList.RemoveAt(idx);
                                }
                            }
                        }




                        // 다운로드 해야하는 파일들의 그룹을 담는다.
                        Dictionary<int, PatchAssetBundleLatest> dicDownloadPatchAssetBundleGroup = new Dictionary<int, PatchAssetBundleLatest>();

                        int fileCount = downloadPatchAssetBundleList.Count;
                        long mustDownloadFileSize = 0;

                        // Reduces the plan to the set of groups its entries belong to; a group
                        // number with no known group entry is skipped.
                        for (int i = 0; i < downloadPatchAssetBundleList.Count; i++)
                        {
                            PatchAssetBundleLatest patchAssetBundleLatest = null;
                            if (!dicDownloadPatchAssetBundleGroup.ContainsKey(downloadPatchAssetBundleList[i].group))
                            {
                                if (dicPatchAssetBundleGroup.TryGetValue(downloadPatchAssetBundleList[i].group, out patchAssetBundleLatest))
                                {
                                    dicDownloadPatchAssetBundleGroup.Add(downloadPatchAssetBundleList[i].group, patchAssetBundleLatest);
                                }
                            }



                            mustDownloadFileSize += downloadPatchAssetBundleList[i].size;
                        }

                        List<PatchAssetBundleLatest> downloadPatchAssetBundleGroupList = dicDownloadPatchAssetBundleGroup.Values.ToList<PatchAssetBundleLatest>();


                        // The saved plan is of the AssetBundleGroup type and lists group archives,
                        // so each download below fetches a whole group.
                        patchDownloadList = MakeDownloadListFile(patchDownloadListFilePath, completeDownloadListFilePath, (int)DownloadPatchAssetBundleType.AssetBundleGroup, _currentVersion, updatePatchVersionList, downloadPatchAssetBundleGroupList);
                    }



                    _mustPatchAssetBundleCount = patchDownloadList.patchAssetBundleLatestList.Count;
                    _mustPatchAssetBundleSize = 0;

                    // Keyed by entry key so finished entries can be removed by key.
                    Dictionary<string, PatchAssetBundleLatest> dicPatchAssetBundleLatestList = patchDownloadList.patchAssetBundleLatestList.Distinct().ToDictionary(x => x.key, x => x);



                    // 받아야되는 파일 리스트에서 이미 다운 받은 파일리스트를 빼서준다.
                    List<PatchAssetBundleLatest> completePatchAssetBundleLatestList = null;

                    // Entries recorded by workers in an earlier run are taken off, so a resumed
                    // patch downloads only what is still missing.
                    if (TryGetCompleteDownloadList(completeDownloadListFilePath, out completePatchAssetBundleLatestList))
                    {
                        for (int i = 0; i < completePatchAssetBundleLatestList.Count; i++)
                        {
                            if (dicPatchAssetBundleLatestList.ContainsKey(completePatchAssetBundleLatestList[i].key))
                            {
                                dicPatchAssetBundleLatestList.Remove(completePatchAssetBundleLatestList[i].key);
                            }
                        }
                    }



                    List<PatchAssetBundleLatest> mustDownloadPatchAssetBundleList = dicPatchAssetBundleLatestList.Values.ToList<PatchAssetBundleLatest>();


                    for (int i = 0; i < mustDownloadPatchAssetBundleList.Count; i++)
                    {
                        _mustPatchAssetBundleSize += mustDownloadPatchAssetBundleList[i].size;
                    }

                    // Replaces the count set from the full plan with the number of entries still
                    // to download.
                    _mustPatchAssetBundleCount = mustDownloadPatchAssetBundleList.Count;

                    // Bytes to megabytes for the prompt: 5,242,880 bytes is shown as "5.00".
                    double mbTotalSize = _mustPatchAssetBundleSize / 1024.0 / 1024.0;

                    string mbTotalSizeStr = string.Format("{0:F2}", mbTotalSize);
                    UI_MessageBox messageBox = Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.textDataHandler.GetText(3037), string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(4), mbTotalSizeStr), gameObject, MsgBoxYesNoType.Download, "DownloadYes", "DownloadNo", true);
                    // If no box is created the flag stays false and the wait below ends at once.
                    if (messageBox != null)
                    {
                        _isShowMessageBox = true;
                    }

                    while (true)
                    {
                        if (_isShowMessageBox)
                        {
                            yield return null;
                        }
                        else
                        {
                            break;
                        }
                    }


                    // Start log in UTC; the same start time is used later to compute the duration.
                    Dictionary<string, string> dataDict = new Dictionary<string, string>();
                    DateTime startDatetime = DateTime.Now.ToUniversalTime();

                    dataDict.Add("clientver", Singleton<GameFramework>.Instance.GetVersion());
                    dataDict.Add("starttime", startDatetime.ToString("yyyy-MM-dd HH:mm:ss.ffffff"));
                    dataDict.Add("patchsize", _mustPatchAssetBundleSize.ToString());
                    dataDict.Add("ncode", Singleton<BenzeneManager>.Instance.Ncode);
                    dataDict.Add("dbname", "kf_clientlog_patchstart");

                    Benzene.Instance.SendLog("kf_clientlog_patchstart", dataDict, null);

					// The patch UI opens only after the size prompt is accepted.
					Singleton<UIManager>.Instance.CreateUI("Patch", true, true, null, true);
					UI_Connecting uiConnecting = Singleton<UIManager>.Instance.GetUI<UI_Connecting>("Connecting");
					if (uiConnecting != null)
					{
						uiConnecting.FadeIn();
					}

                    CurrentWWW = null;
                    _completePatchAssetBundleCount = 0;
                    _completePatchAssetBundleSize = 0;


                    for (int i = 0; i < _mustPatchAssetBundleCount; i++)
                    {
                        CurrentWWW = null;

                        // Only the part after the last '/' is escaped so the folder separator
                        // stays literal: "ui/main menu.zip" becomes "ui/main%20menu.zip".
                        int idx = mustDownloadPatchAssetBundleList[i].key.LastIndexOf('/');

                        string escapeURL = string.Empty;
                        if (idx == -1)
                        {
                            escapeURL = EscapeURLReplaceSpace(mustDownloadPatchAssetBundleList[i].key);
                        }
                        else
                        {
                            idx++;//폴더이름

                            escapeURL = mustDownloadPatchAssetBundleList[i].key.Substring(0, idx) + EscapeURLReplaceSpace(mustDownloadPatchAssetBundleList[i].key.Substring(idx, mustDownloadPatchAssetBundleList[i].key.Length - idx));
                        }

                        WWW wwwAssetBundle = null;
                        // The saved plan's type picks the server folder; the group type downloads
                        // from the group archive folder.
                        if (patchDownloadList.downloadPatchAssetBundleType == (int)DownloadPatchAssetBundleType.AssetBundleGroup)
                        {
                            wwwAssetBundle = new WWW(patchAssetBundleGroupUrl + escapeURL.Replace("+", "%20"));
                        }
                        else
                        {
                            wwwAssetBundle = new WWW(patchAssetBundleUrl + escapeURL.Replace("+", "%20"));
                        }
						CurrentWWW = wwwAssetBundle;

                        yield return wwwAssetBundle;

                        // On an error the retry box is shown and i is decremented, so this entry
                        // is downloaded again.
                        if (wwwAssetBundle.error != null)
                        {
                            yield return StartCoroutine(Retry());
                            i--;

                            wwwAssetBundle.Dispose();
                        }
                        else if (wwwAssetBundle.isDone)
                        {
							// A result of -1 from saving leads to QuitWait, which never returns,
							// so patching stops at this point.
							int ret = AssetBundleManager.SaveAssetBundle(wwwAssetBundle.bytes, mustDownloadPatchAssetBundleList[i].key);
							if (ret == -1)
							{
								yield return StartCoroutine(QuitWait());
							}

                            // Group archives are extracted on a worker thread so the next download
                            // can start meanwhile; the worker, not this loop, records the entry as
                            // finished.
                            if (patchDownloadList.downloadPatchAssetBundleType == (int)DownloadPatchAssetBundleType.AssetBundleGroup)
                            {
                                string assetBundlePath = AssetBundleManager.GetAssetBundlePath();
                                string fullPath = assetBundlePath + "/" + mustDownloadPatchAssetBundleList[i].key;

                                //디콤프레션
                                Worker worker = new Worker(fullPath, localAssetBundlePath, completeDownloadListFilePath, JsonWriter.Serialize(mustDownloadPatchAssetBundleList[i]));
                                Thread th = new Thread(new ThreadStart(worker.DoWork));
                                th.Start();
                                worker.thread = th;
                                lock (workerThreads)
                                {
                                    workerThreads.Add(worker);
                                }

                            }

                            // Progress counts an entry as done once it is saved, before its
                            // extraction finishes.
                            _completePatchAssetBundleCount++;
                            _completePatchAssetBundleSize += mustDownloadPatchAssetBundleList[i].size;

                            wwwAssetBundle.Dispose();
                        }
                    }
                    CurrentWWW = null;
                    if (_mustPatchAssetBundleCount == _completePatchAssetBundleCount)
                    {
                        //완전히 패치가 된 것이다.

                        //모든 파일이 완료될때 까지 기다린다.
                        while (true)
                        {
                            // Each pass nulls threads that have stopped and sets process if any
                            // thread was still non-null when checked; the loop ends on the first
                            // pass that finds every thread null, which includes workers added
                            // after a failed extraction.
                            bool process = false;
                            lock (workerThreads)
                            {
                                for (int i = 0; i < workerThreads.Count; i++)
                                {
                                    if (workerThreads[i].thread != null)
                                    {
                                        process = true;
                                        if (workerThreads[i].thread.IsAlive == false)
                                        {
                                            workerThreads[i].thread.Abort();
                                            workerThreads[i].thread = null;
                                        }
                                    }
                                }
                            }

                            //모든 파일이 완료 될 때까지 기다린다.
                            if (process == false)
                            {
                                break;
                            }

                            yield return null;
                        }


                        // Saving the server list locally makes its latestVersion the
                        // _currentVersion of the next run, so the same versions are not planned
                        // again.
                        File.WriteAllText(patchVersionListFilePath, JsonWriter.Serialize(patchVersionList));

                        //패치 리스트는 만들어 졌으니 지워준다.

                        DeleteDownloadFileLists(patchDownloadListFilePath, completeDownloadListFilePath);




                        dataDict.Clear();

                        // End log with the seconds elapsed since the start time above.
                        DateTime endDatetime = DateTime.Now.ToUniversalTime();

                        TimeSpan remainTime = endDatetime.Subtract(startDatetime);

                        dataDict.Add("clientver", Singleton<GameFramework>.Instance.GetVersion());
                        dataDict.Add("endtime", endDatetime.ToString("yyyy-MM-dd HH:mm:ss.ffffff"));
                        dataDict.Add("duration", remainTime.TotalSeconds.ToString());
                        dataDict.Add("patchsize", _mustPatchAssetBundleSize.ToString());
                        dataDict.Add("ncode", Singleton<BenzeneManager>.Instance.Ncode);
                        dataDict.Add("dbname", "kf_clientlog_patchend");

                        Benzene.Instance.SendLog("kf_clientlog_patchend", dataDict, null);


                        // Tables, icons and sounds are reloaded so data from the new files is
                        // used.
                        ReloadGameData();
                    }
                }
            }

            string platformFolderForAssetBundles = BaseLoader.GetPlatformFolderForAssetBundles(Application.platform);

            // Loads the asset bundle manifest for this platform and waits for it when an operation
            // is returned.
            AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize(platformFolderForAssetBundles);
            if (request != null)
            {
                yield return StartCoroutine(request);
            }
        }

		// Set even when the asset bundle branch is skipped, since the resource version comes from
		// the header alone.
		ResourceVersion = resourceVer;

        IsPatchComplete = true;

        string serverType = Benzene.Instance.GetConfigData("zone");
		PlayerPrefs.SetInt("ResourceVersion", ResourceVersion);
		Singleton<GameFramework>.Instance.SetVersion("KF_" + serverType.ToString() + "_" + Application.version.ToString() + "." + ResourceVersion.ToString());
        Singleton<GameFramework>.Instance.SetDirtyVersion(0);
    }

    /// <summary>
    /// Missing files are ignored, so this can be called whether or not a plan exists.
    /// </summary>
    public void DeleteDownloadFileLists(string patchDownloadListFilePath, string completeDownloadListFilePath)
    {

        if (File.Exists(patchDownloadListFilePath) == true)
        {
            File.Delete(patchDownloadListFilePath);
        }

        if (File.Exists(completeDownloadListFilePath) == true)
        {
            File.Delete(completeDownloadListFilePath);
        }
    }

	// 패치 파일이 다 받아졌을 때 필요한 부분들을 다시 로드함.
    public void ReloadGameData()
    {
		// 새로운 테이블 데이터 로드
        Singleton<GameDataManager>.Instance.ReloadDatas();

		Singleton<GameDataManager>.Instance.LoadIconTextureData();
        Singleton<SoundManager>.Instance.LoadSoundData();
    }

    public static string EscapeURLReplaceSpace(string s)
	{        
		return WWW.EscapeURL(s).Replace("+", "%20");		
	}

    /// <summary>
    /// Entry point that starts PatchProcess as a coroutine on this component.
    /// </summary>
    public void StartPacth()
    {
        
        StartCoroutine(PatchProcess());
    }

    // Update is called once per frame
    void Update () {
		
	}

    /// <summary>
    /// True only when the local version is lower than the server's latest, as judged by
    /// PatchVersion's comparison.
    /// </summary>
    public bool IsUpdatePatch(PatchVersionList patchVersionList)
    {
        PatchVersion lastestVersion = new PatchVersion(patchVersionList.latestVersion);

        PatchVersion currentVersion = new PatchVersion(_currentVersion);

        if (currentVersion < lastestVersion)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Keeps the server's versions above _currentVersion in the server's order;
    /// MakeUpdatePatchAssetBundleList treats that order as oldest to newest.
    /// </summary>
    public List<string> MakeUpdatePatchVersionList(PatchVersionList patchVersionList)
    {
        //보정해야되는 버전 리스트를 만든다.
        PatchVersion currentVersion = new PatchVersion(_currentVersion);

        List<string> updatePatchVersionList = new List<string>(100);

        for (int i = 0; i < patchVersionList.versionList.Count; i++)
        {
            PatchVersion vertionInList = new PatchVersion(patchVersionList.versionList[i]);
            if (vertionInList > currentVersion) //작거나 같은 것은 제외 한다.
            {
                updatePatchVersionList.Add(patchVersionList.versionList[i]);
            }
        }

        return updatePatchVersionList;
    }

    /// <summary>
    /// Merges the per-version lists into one add set and one remove set, in list order, with only
    /// the last list marked latest. Adding a key drops it from the remove set and removing drops it
    /// from the add set: with A added in the first list, removed in the second and added in the
    /// third, A ends in the add set with latest true and is absent from the remove set. An existing
    /// entry is updated through SetPatchAssetBundleLatest.
    /// </summary>
    public Dictionary<string, PatchAssetBundleLatest> MakeUpdatePatchAssetBundleList(List<PatchAssetBundleList> updatePatchAssetBundleList, out Dictionary<string, PatchAssetBundleLatest> dicRemoveAssetBundle)
    {
        Dictionary<string, PatchAssetBundleLatest> dicPatchAssetBundle = new Dictionary<string, PatchAssetBundleLatest>();
        //* 리스트 업데이트
        // 1. 단순 Add(이전 리스트에 없는 list)
        // 2. List는 있으나 Version이 크거나 같은 업데이트
        // 3. remove list에 들어가 있으나 Version이 더 큰 경우
        dicRemoveAssetBundle = new Dictionary<string, PatchAssetBundleLatest>();

        if (updatePatchAssetBundleList != null)
        {
            for (int i = 0; i < updatePatchAssetBundleList.Count; i++)
            {
                bool latest = (updatePatchAssetBundleList.Count - 1) == i;

                for (int j = 0; j < updatePatchAssetBundleList[i].patchAssetBundles.Count; j++)
                {
                    string key = updatePatchAssetBundleList[i].patchAssetBundles[j].key;
                    PatchAssetBundle patchAssetBundle = updatePatchAssetBundleList[i].patchAssetBundles[j];

                    if (dicRemoveAssetBundle.ContainsKey(key))
                    {
                        dicRemoveAssetBundle.Remove(key);
                    }

                    if (dicPatchAssetBundle.ContainsKey(key))
                    {
                        dicPatchAssetBundle[key].SetPatchAssetBundleLatest((PatchAssetBundle)patchAssetBundle, latest);
                    }
                    else
                    {
                        dicPatchAssetBundle.Add(key, new PatchAssetBundleLatest(patchAssetBundle, latest));
                    }
                }

                for (int j = 0; j < updatePatchAssetBundleList[i].removeAssetBundles.Count; j++)
                {
                    string key = updatePatchAssetBundleList[i].removeAssetBundles[j].key;
                    PatchAssetBundle removeAssetBundle = updatePatchAssetBundleList[i].removeAssetBundles[j];

                    if (dicPatchAssetBundle.ContainsKey(key))
                    {
                        dicPatchAssetBundle.Remove(key);
                    }

                    if (dicRemoveAssetBundle.ContainsKey(key))
                    {
                        dicRemoveAssetBundle[key].SetPatchAssetBundleLatest((PatchAssetBundle)removeAssetBundle, latest);
                    }
                    else
                    {
                        dicRemoveAssetBundle.Add(key, new PatchAssetBundleLatest(removeAssetBundle, latest));
                    }
                }
            }
        }

        return dicPatchAssetBundle;
    }
}
