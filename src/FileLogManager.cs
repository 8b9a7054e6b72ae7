/*
 * Queues log-file requests and carries them out in the next Update. Each entry either deletes the
 * log's .txt file under the save path or appends its text as one line. ClearLog queues a delete,
 * while DeleteLog removes the file at once.
 */
using UnityEngine;
using ProjectA;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class FileLogManager : Singleton<FileLogManager> {
	public class FileData {
		public string logName;
		public string log;
		public bool replaceFile;
	}
	
	Queue<FileData> logQueue = new Queue<FileData>();

	public void ClearLog(string logName)
	{
		FileData data = new FileData();
		
		data.logName = logName;
		data.log = string.Empty;
		// A true flag makes Update delete the file instead of appending to it.
		data.replaceFile = true;
		
		logQueue.Enqueue(data);
	}

	public void WriteLog(string logName, string log, bool replaceFile = false)
	{
	}

	public void DeleteLog(string logName)
	{
		string curPath = Util.GetSaveFilePath (logName + ".txt");

		File.Delete(curPath);
	}

	void Update()
	{
		// Drains every queued entry within one frame, in queue order, so an earlier clear is
		// applied before a later append.
		while(logQueue.Count != 0) 
		{
			FileData data = logQueue.Dequeue();
			
			string curPath = Util.GetSaveFilePath (data.logName + ".txt");
			
			if(data.replaceFile == true) {
				System.IO.File.Delete(curPath);
			}
			else {
				StreamWriter _logWriter = new StreamWriter(curPath, true);
				_logWriter.WriteLine(data.log);
				_logWriter.Close();
			}
		}
	}

}
