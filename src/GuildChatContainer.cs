/*
 * Runs the guild chat panel. It shows a window of at most eight messages from NtfManager's guild
 * chat list and moves that window one message at a time when the list is dragged past either end
 * or when PushChat brings a new message. Each row comes from a pooled prefab and shows either text
 * or a voice bubble for text of the form voice#file#seconds; player, guild and avatar details
 * arrive later through callbacks that fill the same row. The voice button toggles recording, which
 * stops automatically after 20 seconds. Playing a bubble blocks recording until the clip's
 * duration has passed, and music and sound are muted while the panel is shown.
 */
using System.IO;
using System;
using System.Collections;
using UnityEngine;

public class GuildChatContainer : IContainer
{
	/// <summary>
	/// Seconds a recording may run before Update stops it.
	/// </summary>
	private const float CHECK_TIME = 20f;
	/// <summary>
	/// Total download attempts per voice file, counting the first; a retry happens only while tries
	/// is below this.
	/// </summary>
	private const int DOWNLOAD_TRIES = 3;
	private UIScrollList scrollList;
	private SpriteLink spriteLink;
	private UIButton sendBtn;
	private UITextField inputText;
	private uint nowTarget;
	
	private SpriteText voiceBtnName;
	private UIButton voiceBtn;
	private bool isRecording;
	private bool isPlaying;
	private bool mark;
	private bool isHistoryShown;
	
	/// <summary>
	/// Set in Awake to the most recently awakened panel and returned by Instance.
	/// </summary>
	private static IContainer instance;
	
	/// <summary>
	/// Index in AllGuildChat of the top shown row; the rows cover nowFirstItem to nowFirstItem + 7.
	/// </summary>
	private int nowFirstItem;
	
	private GameObject recorderAni;
	
	private float m_fElapse;
	
	/// <summary>
	/// Carries a row and its message through the asynchronous player info lookup, so
	/// OnPlayerBaseInfoRecv knows which row to fill.
	/// </summary>
	private class GuildChatScrollListParam
	{
		public GameObject showObj;
		
		public ChatMsg msg;
	}
	
	/// <summary>
	/// Maps a voice file name to the row that shows it; a later row for the same file replaces the
	/// entry.
	/// </summary>
	private Hashtable m_voiceItems = new Hashtable();
	
	public GuildChatContainer()
	{

	}
	
	private void Awake()
	{
		instance = this;
	}
	
	public static IContainer Instance()
	{
		return instance;
	}
	
	// use this for initialization
	private void Start()
	{
		// get the controls.
		spriteLink = gameObject.GetComponent<SpriteLink>();
		// Scroll position changes drive the window sliding in OnScrollPosition.
		scrollList = spriteLink.GetScroll("guildList");
		EZValueChangedDelegate eventHandle = new EZValueChangedDelegate(this.OnScrollPositionChange);
		scrollList.SetScrollPositionDelegate(eventHandle);
		inputText = spriteLink.GetTextField("guildChatInput");
		
		SpriteText spriteInputText = spriteLink.GetSpriteText("guildChatInput");
		LanguageManager.Instance().SetSpriteText(spriteInputText, string.Empty);
		
		// Restores the draft that OnDestroy saved under the same key.
		string storedInfo = StoredData.Instance().GetValueByKey(Consts.Store_GuildChat);
		inputText.Text = storedInfo;
		sendBtn = spriteLink.GetButton("guildChatBtn");
		
		sendBtn.scriptWithMethodToInvoke = this;
		sendBtn.methodToInvoke = "OnClickEnter";
		
		voiceBtnName = spriteLink.GetSpriteText("voiceBtnName");
		LanguageManager.Instance().SetSpriteTextWithStringId(voiceBtnName, "static.voiceChat.start");
		
		voiceBtn = spriteLink.GetButton("voiceBtn");
		
		voiceBtn.scriptWithMethodToInvoke = this;
		// voiceBtn calls a method by name; StartRecorder and StopRecorder swap this name, so the
		// one button toggles recording.
		voiceBtn.methodToInvoke = "StartRecorder";
		
		
		// turn off sound & music in this container
		if(SystemConfig.Instance().IsMusicOn ==true)
		{
			// Only the SoundManager is switched here; the config flags stay unchanged, so
			// HideContent and OnDestroy switch back on exactly what the player had enabled.
			SoundManager.Instance().TurnOffMusic();
		}
			
		if (SystemConfig.Instance().IsSoundOn == true)
		{
			SoundManager.Instance().TurnOffSound();
		}		
	}
	
	private void OnDestroy()
	{
		isPlaying = false;
		// An active recording is stopped so the native recorder and its animation are not left
		// running.
		if(isRecording)
		{
			StopRecorder();
		}
		
		if(SystemConfig.Instance().IsMusicOn == true)
		{
			SoundManager.Instance().TurnOnMusic();
		}
		
		if(SystemConfig.Instance().IsSoundOn == true)
		{
			SoundManager.Instance().TurnOnSound();
		}
		
		// Saves the unsent draft so that Start can read it back.
		StoredData.Instance().StoreKeyValue(Consts.Store_GuildChat, inputText.Text);
		
		ReleaseObjs();
	}
	
	private void ReleaseObjs()
	{
		if (scrollList == null)
		{
			return;
		}
		
		// The rows go back to the pool rather than being destroyed.
		PoolManager.Instance().ClearScrollList(scrollList);
	}
	
	// this function is called when container is shown
	public override void ShowContent()
	{
		base.ShowContent();
		
		// sound off
		if (SystemConfig.Instance().IsMusicOn == true)
		{
			SoundManager.Instance().TurnOffMusic();
		}
		
		if (SystemConfig.Instance().IsSoundOn == true)
		{
			SoundManager.Instance().TurnOffSound();
		}
		
		// ShowContent can run before Start, so the list is looked up here as well.
		if (spriteLink == null || scrollList == null)
		{
			spriteLink = gameObject.GetComponent<SpriteLink>();
			scrollList = spriteLink.GetScroll("guildList");
		}
		
		// History is loaded only on the first show; later shows keep the rows already built.
		if (!isHistoryShown)
		{
			ArrayList array = NtfManager.Instance().AllGuildChat;

			// The window starts at the last eight messages: with 20 messages, rows 12 to 19 are
			// shown; with 5 messages, rows 0 to 4.
			nowFirstItem = array.Count - 8;
			nowFirstItem = nowFirstItem < 0 ? 0 : nowFirstItem;
			for (int i = nowFirstItem; i < array.Count && i < nowFirstItem + 8; ++i)
			{
				GuildChatNtf ntf = array[i] as GuildChatNtf;
				InsertNewInfo(ntf.msg, ntf.isSelf, false);
			}
			scrollList.ScrollToItem(scrollList.Count - 1, 0.5f);
		}
		
		isHistoryShown = true;
		MessagePanel.Instance().OnClickGuildChat();
	}
	
	public override void HideContent()
	{
		base.HideContent();
		
		if (SystemConfig.Instance().IsMusicOn == true)
		{
			SoundManager.Instance().TurnOnMusic();
		}
		
		if (SystemConfig.Instance().IsSoundOn == true)
		{
			SoundManager.Instance().TurnOnSound();
		}
	}
	
	private void OnScrollPositionChange(IUIObject sender)
	{
		UIScrollList scrollSender = sender as UIScrollList;
		OnScrollPosition(scrollSender.ScrollPosition);
	}
	
	/// <summary>
	/// Slides the window by one message when the list is dragged past its ends: a position above
	/// 1.0 is beyond the bottom, one below -0.15 is beyond the top, and anything between changes
	/// nothing. With nowFirstItem 3 and 15 messages, a forward slide takes array[11] and sets
	/// nowFirstItem to 4, and a backward slide takes array[2] and sets it to 2.
	/// </summary>
	private void OnScrollPosition(float pos)
	{
		bool needUpdatePos = false;
		bool insertBegin = false;
		ArrayList guildChatArray = new ArrayList();
		if (pos > 1.0f)
		{
			ArrayList array = NtfManager.Instance().AllGuildChat;
			
			if (nowFirstItem + 8 < array.Count)
			{
				needUpdatePos = true;
				// The bound nowFirstItem + 9 means at most one message is taken per call.
				for (int i = nowFirstItem + 8; i < nowFirstItem + (1 + 8) && i < array.Count; ++i)
				{
					guildChatArray.Add(array[i]);
				}
				nowFirstItem += guildChatArray.Count;
				insertBegin = false;
			}
		}
		else if (pos < -0.15f)
		{
			// At the start of the history there is nothing earlier to load.
			if (nowFirstItem > 0)
			{
				ArrayList array = NtfManager.Instance().AllGuildChat;
				needUpdatePos = true;
				for (int i = Mathf.Clamp(nowFirstItem - 1, 0, array.Count); i < nowFirstItem && i < array.Count; ++i)
				{
					guildChatArray.Add(array[i]);
				}
				nowFirstItem = Mathf.Clamp(nowFirstItem - 1, 0, array.Count);
				insertBegin = true;
			}
			else
			{
				needUpdatePos = false;
			}
		}
		
		if (needUpdatePos)
		{
			// One row is removed from the opposite end for each added message, so the row count
			// does not grow.
			for (int i = 0; i < guildChatArray.Count; ++i)
			{
				if (insertBegin)
				{
					RemoveMessage(scrollList.Count - 1);
				}
				else
				{
					RemoveMessage(0);
				}
			}
			foreach (GuildChatNtf ntf in guildChatArray)
			{
				InsertNewInfo(ntf.msg, ntf.isSelf, insertBegin);
			}
		}
	}
	
	/// <summary>
	/// Builds one row from a pooled prefab and inserts it at the top when begin is true, or at the
	/// bottom otherwise. Every optional widget is first scaled to zero, and then only the text or
	/// one voice bubble is scaled back to one.
	/// </summary>
	private void InsertNewInfo(ChatMsg msg, bool isSelf, bool begin)
	{
		if (scrollList)
		{
			GameObject showObj = PoolManager.Instance().FetchObj(Consts.ResPrefabPath + Consts.Res_16ChatList_Guild);
			showObj.transform.parent = this.transform;

			SpriteLink obj_SpriteLink = showObj.GetComponent<SpriteLink>();
			SpriteText msgTime = obj_SpriteLink.GetSpriteText("time");
			msgTime.Text = Utility.UTCToTimeString((int)msg.dwSendTime, Consts.DATE_SECOND);

			SpriteText info = obj_SpriteLink.GetSpriteText("info");
			info.gameObject.transform.localScale = Vector3.zero;

			UIButton voicePlayBtn_16 = obj_SpriteLink.GetButton("playBtn1");
			voicePlayBtn_16.gameObject.transform.localScale = Vector3.zero;
			UIButton voicePlayBtn_4 = obj_SpriteLink.GetButton("playBtn2");
			voicePlayBtn_4.gameObject.transform.localScale = Vector3.zero;
			UIButton voicePlayBtn_2 = obj_SpriteLink.GetButton("playBtn3");
			voicePlayBtn_2.gameObject.transform.localScale = Vector3.zero;

			PackedSprite spriteOfVoice_16 = obj_SpriteLink.GetPackedSprite("state1");
			spriteOfVoice_16.gameObject.transform.localScale = Vector3.zero;
			PackedSprite spriteOfVoice_4 = obj_SpriteLink.GetPackedSprite("state2");
			spriteOfVoice_4.gameObject.transform.localScale = Vector3.zero;
			PackedSprite spriteOfVoice_2 = obj_SpriteLink.GetPackedSprite("state3");
			spriteOfVoice_2.gameObject.transform.localScale = Vector3.zero;

			SpriteText timeOfVoice_16 = obj_SpriteLink.GetSpriteText("time1");
			timeOfVoice_16.gameObject.transform.localScale = Vector3.zero;
			SpriteText timeOfVoice_4 = obj_SpriteLink.GetSpriteText("time2");
			timeOfVoice_4.gameObject.transform.localScale = Vector3.zero;
			SpriteText timeOfVoice_2 = obj_SpriteLink.GetSpriteText("time3");
			timeOfVoice_2.gameObject.transform.localScale = Vector3.zero;

			// here is about judge msg is voice or text.
			string msgText = Utility.BytesToString(msg.szMsg);
			// Voice messages are text of the form voice#file#seconds; anything else, including a
			// voice prefix without a whole-number third field, is shown as plain text.
			string[] voiceArray = msgText.Split(new char[1] { '#' });
			if(voiceArray[0] == "voice" && voiceArray.Length > 2 && int.TryParse(voiceArray[2], out _))
			{
				string receivedFile = voiceArray[1];
				
				string path = Utility.GetDataPath() + StoredData.Instance().NowServerId + "/" + Hero.Instance().m_Info.dwRoleId + "/AV/" + receivedFile;
				
				// A missing audio file is fetched in the background while the row is still built
				// now.
				if(!File.Exists(path))
				{
					DownloadAmrFileFromWeb(receivedFile);
				}
				
				// A state of "0" shows the unheard marker, and only on other players' messages.
				string state = GuildChatSaveFile.Instance().GetStateOfVoice(receivedFile);
				
				// Bubble size follows the duration: up to 4 seconds uses playBtn3, 5 to 8 uses
				// playBtn2, and more than 8 uses playBtn1, so a value of 6 gives the middle
				// bubble.
				UIButton voicePlayBtn = null;
				// here is judge voice length
				if(int.Parse(voiceArray[2]) <= 4)
				{
					voicePlayBtn = voicePlayBtn_2;
					voicePlayBtn_2.gameObject.transform.localScale = Vector3.one;
					timeOfVoice_2.gameObject.transform.localScale = Vector3.one;
					timeOfVoice_2.Text = voiceArray[2] + "\"";
					if(isSelf == false && state == "0")
					{
						spriteOfVoice_2.gameObject.transform.localScale = Vector3.one;
					}
				}
				else if(4 < int.Parse(voiceArray[2]) && int.Parse(voiceArray[2]) <= 8)
				{
					voicePlayBtn = voicePlayBtn_4;
					voicePlayBtn_4.gameObject.transform.localScale = Vector3.one;
					timeOfVoice_4.gameObject.transform.localScale = Vector3.one;
					timeOfVoice_4.Text = voiceArray[2] + "\"";
					if(isSelf == false && state == "0")
					{
						spriteOfVoice_4.gameObject.transform.localScale = Vector3.one;
					}
				}
				else if(int.Parse(voiceArray[2]) > 8)
				{
					voicePlayBtn = voicePlayBtn_16;
					voicePlayBtn_16.gameObject.transform.localScale = Vector3.one;
					timeOfVoice_16.gameObject.transform.localScale = Vector3.one;
					timeOfVoice_16.Text = voiceArray[2] + "\"";
					if(isSelf == false && state == "0")
					{
						spriteOfVoice_16.gameObject.transform.localScale = Vector3.one;
					}
				}
				
				// set button event of voice play
				EZValueChangedDelegate playEventHandle = new EZValueChangedDelegate(this.PlayOneRecorder);
				voicePlayBtn.SetValueChangedDelegate(playEventHandle);
				
				// The file and duration ride on the button's Data for PlayOneRecorder to read.
				GuildChatVoice voiceData = new GuildChatVoice();
				voiceData.amrFile = receivedFile;
				voiceData.durationTime = int.Parse(voiceArray[2]);
				voicePlayBtn.Data = voiceData;
				
				m_voiceItems[receivedFile] = showObj;
			}
			else
			{
				info.gameObject.transform.localScale = Vector3.one;
				LanguageManager.Instance().SetSpriteText(info, Utility.BytesToString(msg.szMsg));
			}
			
			UIButton btn = obj_SpriteLink.GetButton("iconBtn");
			
			PackedSprite bg = obj_SpriteLink.GetPackedSprite("bg");
			
			// The hero's own messages get the red background.
			if (msg.stBaseInfo.dwRoleId == Hero.Instance().RoleId)
			{
				bg.Color = Consts.CONDITION_RED;
			}
			else
			{
				bg.Color = Consts.WORLD_CHAT_ORIGINAL_WHITE;
			}
			
			EZValueChangedDelegate eventHandle = new EZValueChangedDelegate(this.OnClickView);
			// The role id stored on the button is read back by OnClickView.
			btn.Data = msg.stBaseInfo.dwRoleId;
			btn.SetValueChangedDelegate(eventHandle);
			
			PlayerBaseInfoRecvDelegate callback = new PlayerBaseInfoRecvDelegate(this.OnPlayerBaseInfoRecv);

			GuildChatScrollListParam param = new GuildChatScrollListParam();
			param.msg = msg;
			param.showObj = showObj;

			// Name, level, guild and avatar are filled in later by OnPlayerBaseInfoRecv, with
			// param identifying this row.
			OtherPlayerBaseInfoMgr.Instance().GetPlayerBaseInfo(msg.stBaseInfo.dwRoleId, callback, param);


			if (begin)
			{
				scrollList.InsertItem(showObj.GetComponent<UIListItemContainer>(), 0);
			}
			else
			{
				scrollList.InsertItem(showObj.GetComponent<UIListItemContainer>(), scrollList.Count);
			}
		}
	}

	// here is for the voice operate
	public void DownloadAmrFileFromWeb(string amrFileName, int tries = 1)
	{
		// The name comes from message text, so only a single plain file name is accepted before it
		// is joined into a path and a URL.
		if (!IsPlainFileName(amrFileName))
		{
			Debug.LogWarning("Invalid voice file name: " + amrFileName);
			return;
		}
		
		string amrFilePath = Utility.GetDataPath() + StoredData.Instance().NowServerId + "/" + Hero.Instance().m_Info.dwRoleId + "/AV";
        
        if(!Directory.Exists(amrFilePath))
		{
			Directory.CreateDirectory(amrFilePath);
		}

        string totalPath = amrFilePath + "/" + amrFileName;
		
		string uploadUrl = StoredData.Instance().GetValueByKey(Consts.Store_UploadVoiceUrl);
		// The current UTC time is added as a query value so that each request URL differs.
		string url = uploadUrl + "data/voiceupload/" + amrFileName + "?p=" + Utility.GetNowUTC();
		WWW www = new WWW(url);
		// tries counts attempts so far and the first call uses 1, so with DOWNLOAD_TRIES at 3 a
		// file is requested at most three times.
		StartCoroutine(WaitForRequestAmrFile(www, amrFileName, totalPath, tries));
	}
	
    /// <summary>
    /// Waits for the request, then writes the bytes to path or asks again. A reply containing
    /// &lt;html&gt; counts as a failure, as does a request error, and both retry while tries is
    /// below DOWNLOAD_TRIES.
    /// </summary>
    IEnumerator WaitForRequestAmrFile( WWW www, string amrFile, string path, int tries )
    {
        yield return www;
        if (www == null)
        {
            yield break;
        }
		
		if (www.error == null)
		{
            Debug.Log("the www.error == null....");
			// here judge text is html
			if(www.text.IndexOf("<html>") != -1)
			{
				Debug.LogWarning("Recv html. WWW Text: " + www.text);
				
				if (tries < DOWNLOAD_TRIES)
				{
					DownloadAmrFileFromWeb(amrFile, tries + 1);
				}
			}
			else
			{
                Debug.Log("upload amr file to local....." + "the local path is " + path);
				WriteAmrFileFromText(www.bytes, path);
			}

			Utility.DebugStr("Receive web file: " + amrFile);
		}
		else
		{
			if (www != null)
			{
				Debug.LogWarning("WWW url: " + www.url + ". error: " + www.error);
				
				if (tries < DOWNLOAD_TRIES)
				{
					DownloadAmrFileFromWeb(amrFile, tries + 1);
				}
			}
		}
	}
	
	/// <summary>
	/// True only for a non-empty name with no invalid file name characters, no slash or backslash,
	/// and not . or ..; for example, name.amr passes, while a/b and .. fail.
	/// </summary>
	private static bool IsPlainFileName(string name)
	{
		return !string.IsNullOrEmpty(name)
			&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
			&& name.IndexOf('/') < 0
			&& name.IndexOf('\\') < 0
			&& name != "."
			&& name != "..";
	}
	
	public void WriteAmrFileFromText(byte[] bytes, string file)
	{
		// FileMode.Create empties any existing file, so the seek to the end lands at 0 and the
		// file ends up holding exactly bytes.
		FileStream fw = new FileStream(file,FileMode.Create);
		
		BinaryWriter w = new BinaryWriter(fw);
		
		
		w.BaseStream.Seek(0, SeekOrigin.End);
		w.Write(bytes);
		
		w.Flush();
		w.Close();
		
		fw.Close();
	}
	
	/// <summary>
	/// Starts recording into a randomly named file under the AV folder and turns the voice button
	/// into a stop button. The native recorder is called only on iPhone and Android; elsewhere only
	/// the animation and the button change.
	/// </summary>
	private void StartRecorder()
	{
		// start recorder animation and change voiceBtn state.
		recorderAni = GameObject.Instantiate(Resources.Load(Consts.EffectPrefabPath + Consts.Effect_49voice_Ani)) as GameObject;
		recorderAni.transform.parent = this.transform;
		recorderAni.transform.localPosition = new Vector3(0, 0, -30);
		
		// Update counts time only while this is set, and stops the recording once CHECK_TIME is
		// reached.
		isRecording = true;
		
		// We start recorder here.
		string amrFilePath = Utility.GetDataPath() + StoredData.Instance().NowServerId + "/" + Hero.Instance().m_Info.dwRoleId + "/AV";
		
		if(!Directory.Exists(amrFilePath))
		{
			Directory.CreateDirectory(amrFilePath);
		}
		
		string wavFile = Utility.CreateRandomString();
		string totalPath = amrFilePath + "/" + wavFile;
		Debug.Log("Here start recorder,The wav file path is :"+ totalPath);	
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			NativeInterface.AVAudioRecorderIphone_Wrapper(amrFilePath, wavFile);
		}
		
		LanguageManager.Instance().SetSpriteTextWithStringId(voiceBtnName, "static.voiceChat.stop");
		
		voiceBtn.scriptWithMethodToInvoke = this;
		voiceBtn.methodToInvoke = "StopRecorder";
	}
	
	/// <summary>
	/// Ends the recording, removes its animation and turns the button back into a start button; it
	/// is reached from the button, from Update after CHECK_TIME and from OnDestroy.
	/// </summary>
	private void StopRecorder()
	{
		isRecording = false;
		Destroy(recorderAni);
		
		Debug.Log("Here Stop recording....");
		NativeInterface.AVAudioRecorderStop_Wrapper((int)Hero.Instance().RoleId);
		
		LanguageManager.Instance().SetSpriteTextWithStringId(voiceBtnName, "static.voiceChat.start");
		
		voiceBtn.scriptWithMethodToInvoke = this;
		voiceBtn.methodToInvoke = "StartRecorder";
	}
	
	/// <summary>
	/// Plays one voice bubble. A click while another clip plays is ignored, because isPlaying stays
	/// set until WaitAndDealRecorder clears it after the clip's duration.
	/// </summary>
	public void PlayOneRecorder(IUIObject sender)
	{
		if(isPlaying == true)
		{
			return;
		}
		
		isPlaying = true;
		
		UIButton button = sender as UIButton;
		
		GuildChatVoice voiceData = button.Data as GuildChatVoice;
		
		string receivedFile = voiceData.amrFile;
		
		int durationTime = voiceData.durationTime;
		
		// hide unreaded logo
		PackedSprite sprite = button.gameObject.GetComponentInChildren<PackedSprite>();
		sprite.gameObject.transform.localScale = Vector3.zero;

		// play sprite animation
		iTweenEvent[] scripts = button.gameObject.GetComponentsInChildren<iTweenEvent>();
		for(int i = 0; i < scripts.Length; ++i)
		{
			scripts[i].Play();
		}
		
		// Recording stays blocked while a clip plays; WaitAndDealRecorder enables it again.
		voiceBtn.controlIsEnabled = false;
		
		// The native player gets the path without the file's extension.
		string receivedFileKey = Path.GetFileNameWithoutExtension(receivedFile);
		
		// play voice
		string amrFileForPlayMp3 = Utility.GetDataPath() + StoredData.Instance().NowServerId + "/" + Hero.Instance().RoleId + "/AV" + "/" + receivedFileKey;
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			NativeInterface.AVAudioRecorderPlay_Wrapper(amrFileForPlayMp3);
		}
		
		// We change voice state.
		GuildChatSaveFile.Instance().ChangeStateOfVoice(receivedFile);
		
		StartCoroutine(WaitAndDealRecorder(durationTime, button.gameObject));
	}
	
	/// <summary>
	/// Waits the clip's duration in seconds, then stops the bubble's animation and resets voice_Ani
	/// to full size.
	/// </summary>
	IEnumerator WaitAndDealRecorder(int waitTime, GameObject obj)
	{
		// Here must be delay way.
		yield return new WaitForSeconds(waitTime);
		
		isPlaying = false;
		Debug.Log("play is over....");
		
		// here stop the play animation
		UnityEngine.Object[] script = obj.GetComponentsInChildren<iTween>();
		for(int j = 0; j < script.Length; ++j)
		{
			Destroy(script[j]);
		}
		
		Transform trans = obj.transform.Find("voice_Ani");
		trans.localScale = Vector3.one;
		
		// trick
		if(voiceBtn)
		{
			// The voice button is checked first because the panel may be destroyed during the
			// wait. Every .wav file in the AV folder is then deleted, while files with other
			// extensions remain.
			voiceBtn.controlIsEnabled = true;


			// Remove amr files
			string amrFilePath = Utility.GetDataPath() + StoredData.Instance().NowServerId + "/" + Hero.Instance().RoleId + "/AV";
			
			DirectoryInfo di = new DirectoryInfo(amrFilePath);
			FileInfo[] fi = di.GetFiles();
			if(fi.Length>0)
			{
				foreach (FileInfo file in fi)
				{
					if(file.Extension == ".wav")
					{
						file.Delete();
					}
				
				}
			}
		}
	}
	
	private void RemoveMessage(int index)
	{
		PoolManager.Instance().RemoveItemFromScrollList(this.scrollList, index);
	}
	
	/// <summary>
	/// Shows a message that is already in AllGuildChat, taking the list's last entry as the new
	/// one. A message with the hero's role id and isSelf false is dropped.
	/// </summary>
	public void PushChat(ChatMsg msg, bool isSelf, bool isFirstTimeReachMax)
	{
		if (msg.stBaseInfo.dwRoleId == Hero.Instance().RoleId && isSelf == false)
		{
			return;
		}
		
		ArrayList array = NtfManager.Instance().AllGuildChat;

		// When the window is not at the end of the list the user is reading history, so nothing is
		// added; with 20 messages, the window must start at 11 or later.
		if (nowFirstItem < array.Count - 8 - 1)
		{
			return;
		}

		// Once the list is at NtfManager.MAX_GUILD_CHAT, except on the call where it first reaches
		// it, the window start moves back one, clamped at 0, before sliding forward.
		if (!isFirstTimeReachMax && array.Count >= NtfManager.MAX_GUILD_CHAT)
		{
			nowFirstItem--;
			if (nowFirstItem < 0)
			{
				nowFirstItem = 0;
			}
		}
		
		// While all messages fit in eight rows the new one is simply appended. Otherwise a forward
		// slide drops the top row and loads the next; for example, 10 messages with the window at
		// 1 load array[9] and move the window to 2.
		if (nowFirstItem == 0 && array.Count <= 8)
		{
			GuildChatNtf ntf = array[array.Count - 1] as GuildChatNtf;
			InsertNewInfo(ntf.msg, ntf.isSelf, false);
		}
		else
		{
			OnScrollPosition(1.1f);
		}
		scrollList.ScrollToItem(scrollList.Count - 1, 0.5f);
	}

	/// <summary>
	/// Fills the row held in data once the player's details arrive.
	/// </summary>
	private void OnPlayerBaseInfoRecv(SPlayerBaseInfo info, object data)
	{
		if (data != null)
		{
			GuildChatScrollListParam param = data as GuildChatScrollListParam;
			GameObject showObj = param.showObj;
			if (showObj == null)
			{
				return;
			}
			
			SpriteLink obj_SpriteLink = showObj.GetComponent<SpriteLink>();

			SpriteText text = obj_SpriteLink.GetSpriteText("name");
			LanguageManager.Instance().SetSpriteText(text, Utility.BytesToString(info.stInfo.szName));

			text = obj_SpriteLink.GetSpriteText("level");
			text.Text = string.Empty + info.stInfo.wLevel;

			// A guild id of either INVALID_GUILDID or 0 means no guild.
			if (info.stInfo.dwGuildId != Consts.INVALID_GUILDID && info.stInfo.dwGuildId != 0)
			{
				GuildBaseInfoRecvDelegate callback = new GuildBaseInfoRecvDelegate(this.OnGuildBaseInfoRecv);
				GuildBaseInfoMgr.Instance().GetGuildBaseInfo(info.stInfo.dwGuildId, info.stInfo.dwRoleId, callback, obj_SpriteLink);
			}
			else
			{
				text = obj_SpriteLink.GetSpriteText("guildName");
				LanguageManager.Instance().SetSpriteTextWithStringId(text, "static.noGuild");
			}

			PackedSprite headSprite = obj_SpriteLink.GetPackedSprite("headIcon");

			// An inactive head sprite is switched on for the frame and animation calls, then
			// switched off again.
			bool active = headSprite.gameObject.active;
			if (!active)
			{
				headSprite.gameObject.SetActiveRecursively(true);
			}
			
			headSprite.PlayAnim(0);
			headSprite.PauseAnim();
			// The default avatar frame for the player's gender and race shows until the player's
			// own image loads in OnHeadIconLoaded.
			headSprite.SetCurFrame(Consts.GetRoleAvatar(info.stInfo.byGender, info.stInfo.byRace));
			
			MaterialLoadedDelegate headIconCallback = new MaterialLoadedDelegate(this.OnHeadIconLoaded);
			ImageManager.Instance().GetMaterial(Utility.BytesToString(info.stInfo.szImage), headIconCallback, headSprite);


			if (!active)
			{
				headSprite.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	private void OnGuildBaseInfoRecv(SGuildDisplayInfo guildInfo, object obj)
	{
		if (obj != null)
		{
			SpriteLink spriteLink = obj as SpriteLink;
			SpriteText spriteText = spriteLink.GetSpriteText("guildName");

			// Players from other guilds show their guild name; members of the hero's guild show
			// their position title instead.
			if (guildInfo.dwGuildId != Hero.Instance().GuildId)
			{
				LanguageManager.Instance().SetSpriteText(spriteText, Utility.BytesToString(guildInfo.szName));
			}
			else
			{
				string positionLanguage = Consts.GuildPositionStringId[0];
				// Titles above 2 fall back to entry 0.
				if (guildInfo.bySelfTitle <= 2)
				{
					positionLanguage = Consts.GuildPositionStringId[guildInfo.bySelfTitle];
				}
				LanguageManager.Instance().SetSpriteTextWithStringId(spriteText, positionLanguage);
			}
		}
	}

	private void OnHeadIconLoaded(Material material, System.Object obj)
	{
		if (obj == null)
		{
			return;
		}
		
		PackedSprite iconSprite = obj as PackedSprite;
		
		if (null != iconSprite)
		{
			iconSprite.SetMaterial(material);
			// The loaded texture is mapped over the whole sprite.
			iconSprite.SetUVs(new Rect(0.0f, 0.0f, 1.0f, 1.0f));
		}
	}
	
	// Button Events
	public void OnClickEnter()
	{
		// A hero with guild id 0 or INVALID_GUILDID gets a dialog, and nothing is sent.
		if (Hero.Instance().GuildId == 0 || Hero.Instance().GuildId == Consts.INVALID_GUILDID)
		{
			ModuleDialogManager.Instance().ShowModuleDialog("static.noGuild", "static.noGuildInfo", ENModuleDialogType.ModuleDlg_OK);
			return;
		}
		
		// here filter all bad words "**"
		ArrayList filterBadWordsArray = ConfigInstance.Instance().AllFilterItems;
		string totalWord = inputText.Text;
		foreach (object tempObj in filterBadWordsArray)
		{
			string bad = tempObj.ToString();
			// Every occurrence of each listed word is replaced by **.
			if (totalWord.IndexOf(bad) > -1)
			{
				totalWord = totalWord.Replace(bad, "**");
			}
		}
		
		// Only non-empty text of at most 1024 characters, counted after filtering, is sent.
		if (totalWord != string.Empty && totalWord.Length <= 1024)
		{
			ChatMsg msg = new ChatMsg();
			msg.stBaseInfo = new PlayerDisBaseInfo();
			msg.stBaseInfo.dwRoleId = Hero.Instance().m_Info.dwRoleId;
			msg.dwSendTime = (uint)Utility.GetNowUTC();
			msg.stBaseInfo.szName = Hero.Instance().m_Info.szName;
			msg.szMsg = Utility.StringToBytes(totalWord);
			
			// The message is added locally as the hero's own before the send, and the filtered
			// text is what goes to the server.
			NtfManager.Instance().AddGuildChat(msg, true);
			
			PacketBuilder builder = new PacketBuilder();
			GMNetManager.Instance().SendData(builder.CGChatSend((byte)ENChatType.CHATTYPE_GUILD, Hero.Instance().GuildId, totalWord), builder.GetPacket());
			
			inputText.Text = string.Empty;
		}
	}
	
	//on click thumbnail
	public void OnClickView(IUIObject sender)
	{
		UIButton btn = sender as UIButton;
		
		// This is the role id that InsertNewInfo put on the button.
		uint roleId = (uint)btn.Data;
		Utility.DebugStr("On thumbnail click, roleId: " + roleId);
		
		// Clicking one's own avatar does nothing.
		if (roleId == Hero.Instance().m_Info.dwRoleId)
		{
			return;
		}
		
		GameObject roleComparePrefab = OtherPlayerMgr.Instance().roleComparePrefab;
		GameObject showObj = MoveManager.Instance().PushShowObj(btn, roleComparePrefab);
		if (showObj != null)
		{
			OtherPlayerMgr.Instance().AddOtherPanel(roleId, showObj);
		}
		else
		{
			Debug.LogError("What happened?");
			return;
		}
		
		PacketBuilder builder = new PacketBuilder();
		// The comparison panel is registered for roleId before that player's info is requested.
		GMNetManager.Instance().SendData(builder.CGQueryPlayerInfoReq(roleId, 1), builder.GetPacket());
	}
	
	/// <summary>
	/// Counts recording time; the timer resets whenever recording is off, so each recording gets
	/// the full CHECK_TIME.
	/// </summary>
	public void Update()
	{
		if (isRecording == true)
		{
			m_fElapse += Time.deltaTime;
			if (m_fElapse >= CHECK_TIME)
			{
				StopRecorder();
				m_fElapse = 0f;
			}
		}
		else
		{
			m_fElapse = 0f;
		}
	}
	
}
