/*
 * Keeps one TCP connection to a game server and exchanges framed packets: a 4-byte header with a
 * 16-bit id and a 16-bit payload length, low byte first, then UTF-8 text. SetupServer connects and
 * sends the id-1 token packet, after which EndConnect starts a receive loop. ReceiveCallback
 * rebuilds packets across reads using the parser fields and queues each finished one on
 * ExecuteOnMainThread. Update drains that queue on the main thread, and CallbackData passes each
 * packet to the callback given to SetupServer.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LitJson;

public class BenzeneSocket : MonoBehaviour
{
	/// <summary>
	/// State object passed through the async connect and receive calls, tying the receive buffer to
	/// the socket that fills it.
	/// </summary>
	public class SocketObject
	{
		public byte[] _recieveBuffer;
		public Socket workingSocket ;
		
		public SocketObject(int bufferSize)
		{
			_recieveBuffer = new byte[bufferSize];
		}
	}

    #region HEADER
    /// <summary>
    /// Collects the 4 header bytes of the packet being read, possibly over several reads; bytes 2
    /// and 3 hold the payload length.
    /// </summary>
    byte[] _header = new byte[4];

    byte[] messageBuffer = new byte[4096];

    private Socket _clientSocket;

    private Benzene.IBenzeneCallback socketCallback;

    /// <summary>
    /// Parser state kept between reads: headerPos counts header bytes (0 to 4), messagePos counts
    /// payload bytes copied, messageLen holds the expected length, and remainDataLen holds the
    /// unread bytes of the current read.
    /// </summary>
    private int currentPos;
    private int headerPos;
    private int messagePos;
    private int messageLen;
    private int remainDataLen;

    private bool isContinue = false;
#endregion
	void Awake() { DontDestroyOnLoad (gameObject.transform); }

    /// <summary>
    /// Actions posted by socket threads to run on the main thread, where StartCoroutine may be
    /// called; every access locks the queue.
    /// </summary>
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();
        
    void Update()
    {
        lock (BenzeneSocket.ExecuteOnMainThread)
        {
            while (BenzeneSocket.ExecuteOnMainThread.Count > 0)
            {
                BenzeneSocket.ExecuteOnMainThread.Dequeue().Invoke();
            }
        }
    }

	/// <summary>
	/// Blocks the caller for up to 10 seconds while connecting; results reach callback either
	/// directly or later through the main-thread queue.
	/// </summary>
	public void SetupServer(string ip, int port, Benzene.IBenzeneCallback callback){
        ClearBuffer ();
        socketCallback = callback;
        Benzene.BenzeneLog("SetupServer gametoken set :: " + !string.IsNullOrEmpty(Benzene.Instance.GameToken));
		// Without a game token the call fails early with ERROR_AUTH_EMPTY_GAMETOKEN and opens no
		// socket.
		if (Benzene.Instance.GameToken == null || Benzene.Instance.GameToken.Length == 0) {
            if (callback != null)
            {
				callback.OnCallback(new BenzeneResult(false, BenzeneResult.ERROR_AUTH_EMPTY_GAMETOKEN ,"GameToken is empty!!!! please login"), null);        
            }
			return;
		}
        try
        {
            IPHostEntry hostInfo = Dns.Resolve(ip);
            // Only the first resolved address is used, and only to choose IPv4 or IPv6;
            // BeginConnect is given the host string itself.
            IPAddress address = hostInfo.AddressList[0];
            if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                Benzene.BenzeneLog("!!!!!!!!!!!!!!!!!!!!! IPv6 " + address.ToString());
                _clientSocket = new Socket(System.Net.Sockets.AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
            }
            else 
            {
                Benzene.BenzeneLog("!!!!!!!!!!!!!!!!!!!!! IPv4 " + address.ToString());
                _clientSocket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
            SocketObject socketObj = new SocketObject(8142);
            socketObj.workingSocket = _clientSocket;

            IAsyncResult result = null; 
            Benzene.BenzeneLog("!!!!!!!!!!!!!!!!!!!!! ip : " + ip + ", IPAddress : " + address.ToString());
            result = _clientSocket.BeginConnect(ip, port, new AsyncCallback(EndConnect), socketObj); 
            bool success = result.AsyncWaitHandle.WaitOne( TimeSpan.FromSeconds( 10 ) );
            if (!success){
				// On timeout the socket is closed and the failure is reported with
				// SocketError.TimedOut as the code.
				_clientSocket.Close();
                Benzene.BenzeneLog(string.Format("Client unable to connect. Failed"));
                if (callback != null)
                {
                    callback.OnCallback(new BenzeneResult(false, (int)SocketError.TimedOut, "Client unable to connect. Failed"), null);
                }
            }else{
                Benzene.BenzeneLog(string.Format("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!Client connect. !!!!!!!!!!!!!!!!!!!!!!!!!" + _clientSocket.Connected));
				StringBuilder tokenJsonContents = new StringBuilder();

				JsonWriter tokenJsonWriter = new JsonWriter(tokenJsonContents);

				tokenJsonWriter.WriteObjectStart();
				tokenJsonWriter.WritePropertyName("gametoken");
				tokenJsonWriter.Write(Benzene.Instance.GameToken);
                tokenJsonWriter.WritePropertyName("gameid");
                tokenJsonWriter.Write(Benzene.Instance.GameId);
				tokenJsonWriter.WriteObjectEnd();
				
				SendData(1, tokenJsonContents.ToString(), socketObj);
            }
        }
        catch (SocketException e3)
        {
			Benzene.BenzeneLog(e3.Message);
            if (callback != null)
            {
                callback.OnCallback(new BenzeneResult(false, e3.ErrorCode , e3.Message), null);
            }
			return;
        }
	}

	public bool IsSocketConnected(){
        Benzene.BenzeneLog("!!!!!!!!!!!!!!!!!!!!! IsSocketConnected ");
		if (_clientSocket == null)
			return false;
		try 
		{
			// Poll with a 1 ms timeout reports readable both when data waits and when the peer has
			// closed; readable with zero bytes available is taken as closed.
			bool isCanRead = _clientSocket.Poll (1000, SelectMode.SelectRead);
			bool isLocalAvailable = _clientSocket.Available == 0;
			if (isCanRead && isLocalAvailable) {
				return false;
			}
			return true;
		} 
		catch (Exception) 
		{
			CloseServer();
			return false;
		}
	}
	
	/// <summary>
	/// All exceptions are swallowed, so calling this on a closed or null socket has no visible
	/// effect.
	/// </summary>
	public void CloseServer(){
        try
        {
            _clientSocket.Shutdown(SocketShutdown.Both);
            if (_clientSocket.Connected)
            {
                _clientSocket.Disconnect(true);
            }
            _clientSocket.Close();
        }
        catch (Exception)
        {
        }
	}

    /// <summary>
    /// Completion callback for BeginConnect, run on a worker thread; failures are posted to the
    /// main thread instead of being called here.
    /// </summary>
    public void EndConnect(IAsyncResult iar)
    {
        SocketObject socketObj = (SocketObject)iar.AsyncState; 
        try
        {
            socketObj.workingSocket.EndConnect( iar ); 
        }
        catch (SocketException e)
        {
            Benzene.IBenzeneCallback callback = socketCallback;
            if (callback != null)
            {
                lock (ExecuteOnMainThread)
                {
                    ExecuteOnMainThread.Enqueue(() => {
                        callback.OnCallback(new BenzeneResult(false, e.ErrorCode, e.Message), null);
                    });
                }
            }
            return;
        }
        catch (ObjectDisposedException)
        {
            return;
        }
        socketObj.workingSocket.NoDelay = true;
        BeginReceiveData( socketObj );
    }

    public void BeginReceiveData( SocketObject so )
    {
        so.workingSocket.BeginReceive( so._recieveBuffer, 0, so._recieveBuffer.Length,  SocketFlags.None, new AsyncCallback(ReceiveCallback), so);
    }

    //one packet union
    private void ReceiveCallback(IAsyncResult AR) {
		try{
	        SocketObject so = (SocketObject)AR.AsyncState; 
			int byteRead = _clientSocket.EndReceive( AR );
	        remainDataLen = byteRead;
	        // Zero bytes means the peer closed the stream; returning without re-arming ends the
	        // receive loop.
	        if (byteRead == 0)
	        {
	            return;
	        }

	        byte[] tempData = new byte[byteRead];
	        Buffer.BlockCopy(so._recieveBuffer, 0, tempData, 0, byteRead);

	        int bufferOffset = 0;
	        // One read may hold parts of several packets, so the loop runs until every byte of
	        // this read is used.
	        while (remainDataLen > 0)
	        {
	            bool bDataEnd = false;
	            ////////////////////////////
	            // HEADER PROCESS (4Byte)
	            ////////////////////////////
	            if (headerPos < 4)
	            {
	                int readingLen = 0;

					// Takes only the header bytes still missing. Example: headerPos 1 with 10
					// bytes read gives readingLen 3, leaving 7 bytes for the payload.
					if (remainDataLen <= 4)
                    {
	                    if (headerPos + remainDataLen <= 4)
	                    {
	                        readingLen = remainDataLen;
	                    }
	                    else
	                    {
	                        readingLen = 4 - headerPos;
	                    }
                    }
	                else
	                {
	                    readingLen = 4 - headerPos;
	                }

	                Array.Copy(tempData, bufferOffset, _header, headerPos, readingLen); 
	                headerPos += readingLen;
	                remainDataLen -= readingLen;
	                bufferOffset += readingLen;

	                if (headerPos != 4)
	                {
	                    break;
	                }
	            }

	            ////////////////////////////
	            // MESSAGE PROCESS
	            ////////////////////////////
	            if (headerPos == 4)
	            {
	                // New packet: the length comes from header bytes 2 and 3, low byte first.
	                // Example: 0x2C and 0x01 give 44 + 256 = 300.
	                if (messagePos == 0 && ! isContinue)
	                {
	                    currentPos += 2;
	                    messageLen = _header[2] + (_header[3] << 8);
	                    messageBuffer = new byte[messageLen];
	                    currentPos += 2;
	                }

	                int copyLength = 0;
	                // A packet continued from an earlier read copies the smaller of the remaining
	                // expected length and this read's size.
	                if ( isContinue)
	                {
	                    if (messageLen < byteRead)
	                    {
	                        copyLength = messageLen;
	                    }
	                    else
	                    {
	                        copyLength = byteRead;
	                    }
	                }
	                else
	                {
	                    if (remainDataLen > (messageLen - messagePos))
	                    {
	                        copyLength = messageLen - messagePos;
	                    }
	                    else
	                    {
	                        copyLength = remainDataLen;
	                    }
	                }

					bDataEnd = ReadData(tempData, bufferOffset, copyLength);

	                if (bDataEnd)
	                {

	                    // The full length is recomputed from the header because messageLen may
	                    // have been lowered while continuing.
	                    int dataLen = _header[2] + (_header[3] << 8);
	                    byte[] packetByte = new byte[dataLen];
	                    Buffer.BlockCopy(messageBuffer, 0, packetByte, 0, dataLen);
	                    string dataString = Encoding.UTF8.GetString(packetByte);
						lock (ExecuteOnMainThread)
						{
							// Decoding happens on the socket thread; delivery is queued because
							// StartCoroutine must run on the main thread.
							ExecuteOnMainThread.Enqueue(() => {
								StartCoroutine(CallbackData(dataString));
							});
						}
	                    ClearBuffer();
	                }
	                bufferOffset += copyLength;
	            }
	        }
	        // The next read is started only after this one is fully consumed, so reads are
	        // processed strictly in order.
	        BeginReceiveData(so);
		}catch{
			CloseServer ();
		}
    }

	private IEnumerator CallbackData(string data){
		yield return new WaitForEndOfFrame ();
		if(socketCallback != null){
			socketCallback.OnCallback(new BenzeneResult(true, BenzeneResult.SUCCESS, "Received success!!"), data);        
		}
	}

    /// <summary>
    /// Appends a chunk and returns true once messagePos reaches the header length; otherwise marks
    /// the packet as continuing and lowers messageLen by the chunk.
    /// </summary>
    private bool ReadData(byte[] buffer, int offset, int copyLen)
    {
        Array.Copy(buffer, offset, messageBuffer, messagePos, copyLen);
        currentPos += copyLen;
        messagePos += copyLen;
        remainDataLen -= copyLen;
        int dataLen = _header[2] + (_header[3] << 8);
        if (dataLen > messagePos)
        {
            isContinue = true;
        }
        else
        {
            isContinue = false;
        }
        if (isContinue)
        {
            messageLen -= copyLen;
            return false;
        }
        return true;
    }

    private void ClearBuffer()
    {
        if (messageBuffer != null)
        {
            Array.Clear(messageBuffer, 0, messageBuffer.Length);
        }
        if (_header != null)
        {
            Array.Clear(_header, 0, _header.Length);
        }
        // currentPos is reset only when the current read is used up, so it keeps counting across
        // packets that share one read.
        if (remainDataLen == 0)
        {
            currentPos = 0;
        }
        messagePos = 0;
        headerPos = 0;
        messageLen = 0;
        isContinue = false;
    }

	/// <summary>
	/// Only the low 16 bits of id and payload length are written, so a payload must fit in 65535
	/// bytes.
	/// </summary>
	public void SendData(int id, string data, SocketObject so) { 
        byte[] dataBytes = Encoding.UTF8.GetBytes(data);
        byte[] header = new byte[4]; 
        header[0] = (byte)id; 
        header[1] = (byte)(id >> 8); 
        header[2] = (byte)(dataBytes.Length); 
        header[3] = (byte)(dataBytes.Length >> 8); 

        byte[] arrBytesSend = new byte[dataBytes.Length + 4];
        Buffer.BlockCopy(header, 0, arrBytesSend, 0, 4);
        Buffer.BlockCopy(dataBytes, 0, arrBytesSend, 4, dataBytes.Length);
        SocketAsyncEventArgs args = new SocketAsyncEventArgs();
        args.SetBuffer(arrBytesSend, 0, arrBytesSend.Length);
        so.workingSocket.SendAsync(args);
    }
}
