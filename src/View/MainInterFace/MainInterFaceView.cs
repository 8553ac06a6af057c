/*
 * Runs the chat panel of the main scene, which lists messages for one channel at a time and lets
 * the user switch between trumpet, whisper, league, world and system channels. OnEnable subscribes
 * Instance_NewMessageReceived to ChatManager; that handler filters each incoming message by the
 * current channel and, for whispers, by the chosen partner, then hands it to AppedOneMsg.
 * SetCurChannel updates the title, icons and visible channel buttons, joins the matching
 * ChatManager channel and rebuilds the list from that channel's cache. Items are stacked by hand
 * using the running offset _contentHeight, and their sizing is deferred into a coroutine. Two
 * bottom bars, "Bottom" for typing and "Bottom2" for voice, carry parallel button sets, and
 * _isVoicePanel decides which set each update touches.
 */
using System;
using UnityEngine;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.User;
using System.Collections.Generic;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.UI;
using T2PChat.Data;
using Galletor.Hunter.View.Attribute;
using LitJson;
using Galletor.Framework.Log;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.View.Society;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.View.Common;
using T2PChat.SimpleChat;
using UnityEngine.UI;

namespace Galletor.Hunter.View.MainInterFace
{
    /// <summary>
    /// 主场景界面
    /// </summary>
    [RequirePrefab("GUI/MainInterFace/MainInterFaceView")]
    public class MainInterFaceView : SceneBase
    {
        public Transform Tf_HidePanel;

        public ScrollRect SR_Content;  //聊天内容滚动
        public InputField Input_Chat; //聊天内容
        public Text Txt_ChatTitle;   //聊天频道标题
        public Text Txt_Content;    //聊天内容

        public GameObject Go_Channels;      //频道列表
        public GameObject Go_Channels2;      //频道列表
        public GameObject Go_PrivateList;   //私聊列表
		public GameObject Go_PrivateList2;  //私聊列表2
		public Button BackMask;    //频道和私聊列表返回
		public Button BackMask2;    //频道和私聊列表返回

        public Button Btn_Send;      //发送聊天内容
        public Button Btn_Channel;    //频道选择
        public Button Btn_Trumpet;     //喇叭频道
        public Button Btn_Whisper;    //私聊频道
        public Button Btn_League;     //公会频道
        public Button Btn_World;       //世界频道
        public Button Btn_System;      //系统频道
        /// <summary>
        /// Filled in Awake; ShowAllChannelBut hides the selected entry, so the opened menu lists
        /// only the other channels.
        /// </summary>
        private Button[] _channelBtns;   //所有频道按钮
        public Button ChangeToVoiceBtn;   //改为输入语音模式
        public Button ChangeToInputBtn;   //改回输入模式

		public Button Btn_Channel2;    //频道选择2
		public Button Btn_Whisper2;    //私聊频道2
		public Button Btn_League2;     //公会频道2
		public Button Btn_World2;       //世界频道2
		/// <summary>
		/// The voice bar's set has only whisper, league and world; it has no trumpet or system
		/// button.
		/// </summary>
		private Button[] _channelBtns2;   //所有频道按钮

        /// <summary>
        /// Collapsed channel icons for each bar; SetCurChannel copies the selected channel's sprite
        /// onto them.
        /// </summary>
        private Image image_Channel; //缩略按钮
        private Image image_Channel2; //缩略按钮

        /// <summary>
        /// Sprite sources, read in Awake from the "Image" child of each channel button.
        /// </summary>
        private Image image_Trumpet; //喇叭频道
        private Image image_Whisper;//私聊频道
        private Image image_League; //公会频道
        private Image image_World;  //世界频道
        private Image image_System; //系统系统

        /// <summary>
        /// Message items oldest first; once more than 30 are held, AppedOneMsg destroys the head,
        /// so at most 30 stay on screen.
        /// </summary>
        private Queue<GameObject> AttrMsgGOList = new Queue<GameObject>(); //规范属性消息 对象池  展示在界面上的

        private ChatChannel _curChannel; //当前频道

        /// <summary>
        /// Running y offset of the next item: each item is placed at -_contentHeight, then the
        /// offset grows by the item height plus 15. It resets to 0 on every rebuild.
        /// </summary>
        private float _contentHeight; //内容视图的高度

        /// <summary>
        /// 当前私聊对象
        /// </summary>
        [SerializeField]
        private string[] _curChoosePri;

        /// <summary>
        /// Entries are laid out as [0] sender id, [1] display name and [2] an unread flag, where
        /// "1" draws the name red in the partner list. Setting this switches to Whisper, which
        /// retitles the panel with [1] and reloads the cache for [0].
        /// </summary>
        public string[] CurChoosePri
        {
            get
            {
                return _curChoosePri;
            }
            set
            {
                _curChoosePri = value;
                SetCurChannel(ChatChannel.Whisper);
            }
        }

        /// <summary>
        /// 是否使用喇叭
        /// </summary>
        private bool _isHorn;

		  /// <summary>
		  /// OnDisable clears the clip on its AudioS.
		  /// </summary>
		  public MicroPhoneBtn _microPhone;

		  /// <summary>
		  /// True while the voice bar "Bottom2" is shown; it picks which button set, menus and
		  /// partner list get updated.
		  /// </summary>
		  private bool _isVoicePanel = false; //当前面板是否是语音面板


		  /// <summary>
		  /// True only after the trumpet button. SetCurChannel then shows the trumpet icon and
		  /// rebuilds the world list even if World is already current.
		  /// </summary>
		  public bool IsHorn
		  {
			  get { return _isHorn; }
		  }

		  /// <summary>
        /// 当前聊天频道
        /// </summary>
        public ChatChannel CurChannel
        {
            get { return _curChannel; }
        }

        /// <summary>
        /// 显示聊天列表
        /// </summary>
        public void ShowChatList(List<ChatMessage> MsgList)
        {
            // Rebuilds the list from the given messages. A ChatContent prefab goes in first as a
            // leading spacer; with a preferred height of 20 the first item starts at offset 28.
            DisplayUtils.DestoryAllChildren(Txt_Content.transform);
            _contentHeight = 0;

            //预加载
            GameObject adapter = Instantiate(Resources.Load<GameObject>("GUI/MainInterface/ChatContent")) as GameObject;
            DisplayUtils.SetParentTo(adapter.transform, Txt_Content.transform);

            _contentHeight += adapter.GetComponent<Text>().preferredHeight + 8;
            var tf = Txt_Content.GetComponent<RectTransform>();
            tf.sizeDelta = new Vector2(tf.sizeDelta.x, _contentHeight);
            foreach (var message in MsgList)
            {
                AppedOneMsg(message);
            }
        }

        /// <summary>
        /// 有新消息插入
        /// </summary>
        /// <param name="message"></param>
        private void Instance_NewMessageReceived(ChatMessage message)
        {
            // Whispers from anyone other than the local user add their sender to the partner list
            // with the unread flag "1". This happens even when another channel is shown, so the
            // name turns red there.
            if (message.Channel == ChatChannel.Whisper &&
                 message.SenderId != Singleton<UserModel>.Instance.Uid)
            {
                string[] pri = new string[] { message.SenderId, message.SenderName, "1" };
                MainInterfaceController.Instance.AddIntoPriList(pri);
            }

            // Messages for channels other than the one shown are not drawn.
            if (message.Channel != _curChannel)
            {
                return;
            }

            // With a partner chosen, a whisper is drawn only if it comes from the local user or
            // from that partner. With no partner chosen, every whisper that reaches this point is
            // drawn.
            if (message.Channel == ChatChannel.Whisper && _curChoosePri != null &&
                message.SenderId != Singleton<UserModel>.Instance.Uid &&
                message.SenderId != _curChoosePri[0])
            {
                return;
            }

            AppedOneMsg(message);
        }

        /// <summary>
        /// 设置当前聊天频道
        /// </summary>
        /// <param name="channel"></param>
        private void SetCurChannel(ChatChannel channel)
        {
            // The switch refreshes the header (title, icons, visible buttons) and joins the
            // channel on every call. The list itself is rebuilt only when the channel changes, for
            // the trumpet, or for whispers. Awake's first call needs the image fields and button
            // arrays to be set first.
            MessageCache MsgCache = null;
            switch (channel)
            {
                // The system channel exists only on the text bar, so only the text-bar icon and
                // buttons change. It reads InviteChatCache and joins the world channel.
                case ChatChannel.System:
                    Txt_ChatTitle.text = Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "system_channel");
                    image_Channel.sprite = image_System.sprite;
					ShowAllChannelBut(Btn_System);
                    MsgCache = ChatManager.Instance.InviteChatCache;
                    ChatManager.Instance.JoinWorldChannel();
                    break;
                case ChatChannel.League:
                    Txt_ChatTitle.text = Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "league_channel");
                    image_Channel.sprite = image_League.sprite;
                    image_Channel2.sprite = image_League.sprite;
					if (!_isVoicePanel)
					{
						ShowAllChannelBut(Btn_League);
					}
					else
					{
						ShowAllChannelInVoiceBut(Btn_League2);
					}
                    MsgCache = ChatManager.Instance.LeagueChatCache;
                    ChatManager.Instance.JoinLeagueChannel(Singleton<UserModel>.Instance.SocietyId.ToString());
                    break;
                case ChatChannel.Whisper:
                    // With no partner chosen, the title is generic and the cache is looked up with
                    // a null id.
                    if (_curChoosePri == null)
                    {
                        Txt_ChatTitle.text = Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "whisper_channel");
                        MsgCache = ChatManager.Instance.GetWisperUserById(null);
                    }
                    else
                    {
                        Txt_ChatTitle.text = _curChoosePri[1];
                        MsgCache = ChatManager.Instance.GetWisperUserById(_curChoosePri[0]);
                    }

					image_Channel.sprite = image_Whisper.sprite;
                    image_Channel2.sprite = image_Whisper.sprite;
					if (!_isVoicePanel)
					{
						ShowAllChannelBut(Btn_Whisper);
					}
					else
					{
						ShowAllChannelInVoiceBut(Btn_Whisper2);
					}
                    break;
                case ChatChannel.World:
                    Txt_ChatTitle.text = Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "world_channel");
                    // The trumpet still means the World channel: the text bar shows the trumpet
                    // icon, while the voice bar, which has no trumpet button, shows the world
                    // icon.
                    if (_isHorn)
                    {
                        image_Channel.sprite = image_Trumpet.sprite;
                        image_Channel2.sprite = image_World.sprite;
						if (!_isVoicePanel)
						{
							ShowAllChannelBut(Btn_Trumpet);
						}
						else
						{
							ShowAllChannelInVoiceBut(Btn_World2);
						}
                    }
                    else
                    {
                        image_Channel.sprite = image_World.sprite;
                        image_Channel2.sprite = image_World.sprite;
						if (!_isVoicePanel)
						{
							ShowAllChannelBut(Btn_World);
						}
						else
						{
							ShowAllChannelInVoiceBut(Btn_World2);
						}
                    }

                    MsgCache = ChatManager.Instance.WorldChatCache;
                    ChatManager.Instance.JoinWorldChannel();
                    break;
            }
			// Closes whichever channel or partner menu is open on the active bar.
			OnBackMaskClick();

			// Choosing the same World, League or System channel again without the trumpet stops
			// here, leaving the current items untouched. Whisper always rebuilds, because the
			// partner may have changed.
			if (_curChannel == channel && !IsHorn && channel != ChatChannel.Whisper)
            {
                return;
            }
            _curChannel = channel;

			// Without a cache, the channel is recorded but the items already shown stay in place.
			if (MsgCache == null)
			{
                return;
			}
            // Same spacer-and-replay rebuild as ShowChatList, fed from the cache for the channel.
            DisplayUtils.DestoryAllChildren(Txt_Content.transform);
            _contentHeight = 0;

            //预加载
            GameObject adapter = Instantiate(Resources.Load<GameObject>("GUI/MainInterface/ChatContent")) as GameObject;
            DisplayUtils.SetParentTo(adapter.transform, Txt_Content.transform);

            _contentHeight += adapter.GetComponent<Text>().preferredHeight + 8;
			var tf = Txt_Content.GetComponent<RectTransform>();
            tf.sizeDelta = new Vector2(tf.sizeDelta.x, _contentHeight);
            foreach (var message in MsgCache.Messages)
            {
                AppedOneMsg(message);
            }
        }

        /// <summary>
        /// Builds one message item. The content must parse as NormalChatData JSON after one leading
        /// "~" is dropped, or the message is logged and skipped. The item is queued at once, while
        /// parenting, action buttons and sizing run later in a coroutine.
        /// </summary>
        private void AppedOneMsg(ChatMessage message)
        {
            //重连中的时候  有消息收到  先根据基础的规则来创建 item  之后消息协议重连了  会先清理其他消息  再弹框提示  网络中断请检查网络 或者 精灵状态 过会UIManager会替换这个界面 
            //导致界面开始在创建 这个异常消息的item  随之触发协议通知错误弹框  导致了  弹框错误现象 
            //闯关重连中连续A和Return  先刷新了场景  代码进入了 Instance_onDisposeCompleted  而场景创建没创建完毕  所以报错
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            string path;
			NormalChatData Data;

			try
			{
	 			Data = JsonMapper.ToObject<NormalChatData>(message.Content.StartsWith("~") ? message.Content.Substring(1) : message.Content);
			}
			catch (Exception e)
			{
				MLogger.LogError("MainInterFaceView, AppendOneMsg, " + e.Message);
				return;
			}

            // For senders whose id starts with "php", the self or other bubble is chosen by the
            // UID inside the payload rather than by SenderId.
            if(message.SenderId.StartsWith("php"))
            {
                path =  Data.UID == Singleton<UserModel>.Instance.Uid ?"GUI/Attribute/MessageItemSelf" : "GUI/Attribute/MessageItem";
            }
            else
            {
                path = message.SenderId == Singleton<UserModel>.Instance.Uid ? "GUI/Attribute/MessageItemSelf" : "GUI/Attribute/MessageItem";
            }

            
            GameObject item = Instantiate(Resources.Load<GameObject>(path)) as GameObject;
            item.GetComponent<AttrMsgItem>().SetData(message);

			// The 31st enqueue evicts and destroys the oldest item, even when that item's deferred
			// layout has not run yet.
			AttrMsgGOList.Enqueue(item);
			if(AttrMsgGOList.Count>30){
			    var go=AttrMsgGOList.Dequeue();
				DelMsg(go);
			}

            // Everything below runs through InvokeLater, so until then the item has no parent
            // under Txt_Content. The first check skips the layout when the item no longer exists.
            StartCoroutine(InvokeLater(() =>
            {
				if (item.gameObject == null)
				{
					return;
				}

                // Bubble width cap. Messages with a join button are capped at 440 instead of 528.
                int maxW = 528;
                if (message.Type == ChatMessageType.Recruit)
                {
                    maxW = 440;

                    // Recruit messages show the join button, wired to a society application built
                    // from the society id and name in the payload. This parse reads the raw
                    // content without stripping "~".
                    GameObject _GoBtnJoin = item.transform.FindChild("Btns/ApplySocietyBtn").gameObject;
                    _GoBtnJoin.SetActive(true);

	                NormalChatData chatUserData =
		                JsonMapper.ToObject<NormalChatData>(message.Content);

                    _GoBtnJoin.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        SocietyController.Instance.ApplySocietyInChat(chatUserData.SocietyID, chatUserData.SocietyName);
                    });
                }
                else if (message.Type == ChatMessageType.FormTeam)
                {
                    // Team-forming messages reuse the same button and pass the whole parsed
                    // payload to ApplyTeam.
                    maxW = 440;

                    GameObject _GoBtnJoin = item.transform.FindChild("Btns/ApplySocietyBtn").gameObject;
                    _GoBtnJoin.SetActive(true);

	                NormalChatData chatUserData =
		                JsonMapper.ToObject<NormalChatData>(message.Content);

                    _GoBtnJoin.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        CombatUIController.Instance.ApplyTeam(chatUserData);
                    });
                }
				else if (message.Type == ChatMessageType.SenceCopyInvite)
				{
					// Scene-copy invites need a numeric TeamId. isLock is optional and counts as
					// true only when present and parsing to true.
					maxW = 440;

					GameObject _GoBtnJoin = item.transform.FindChild("Btns/ApplySocietyBtn").gameObject;
					_GoBtnJoin.SetActive(true);

					JsonData jsonData = JsonParse.decode(message.Content);
					int teamId = int.Parse(jsonData["TeamId"].ToString());
					bool isLock = jsonData.Contains("isLock") && bool.Parse(jsonData["isLock"].ToString()) == true;

					_GoBtnJoin.GetComponent<Button>().onClick.AddListener(() =>
					{
						// Locked teams first ask for a password in an input dialog and join with
						// what was typed; unlocked teams join with an empty password.
						if (isLock)
						{
							DialogSystem.Instance.ShowInputDialog(
								  Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "input_pwd"),
								  Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "team_pwd"),
								  4, (string pswd) =>
									{
										JoinSenceTeam(teamId, pswd);
									});
						}
						else
						{
							JoinSenceTeam(teamId, string.Empty);
						}
					});
				}

                // The fixed voice layout is used when the message type is UserVoice or the payload
                // Type equals 2. Every other message is sized as a text bubble.
                if (message.Type != ChatMessageType.UserVoice && Data.Type !=2)
                {
                    SetGOSize(item, maxW);
                }
                else
                {
                    SetVoiceSize(item);
                }

				// Scrolls to the newest item after it is placed.
				SR_Content.verticalNormalizedPosition = 0;
			}));
        }

	    /// <summary>
	    /// 加入场景队伍
	    /// </summary>
	    /// <param name="teamId"></param>
	    private void JoinSenceTeam(int teamId, string pswd)
	    {
		    // Sends a join request for the team with the given password; the success callback
		    // shows a localized "joined" message.
		    Singleton<SenceCopyModel>.Instance.RequestJoinTeam(teamId, pswd, (SenceMemberVO[] res) => {
				Singleton<TopMsgController>.Instance.showMsg(
					  Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "team_joined"));
		    });
	    }

        /// <summary>
        /// Parents the item and sizes it as a text bubble. The Content width is set to MaxWidth-17
        /// so the ContentSizeFitter wraps at that width and yields the real height. The bubble is
        /// then the text's preferred width plus 30, capped at MaxWidth.
        /// </summary>
        private void SetGOSize(GameObject item,int MaxWidth)
        {
            DisplayUtils.SetParentTo(item.transform, Txt_Content.transform);
            Transform textTransform = item.transform.FindChild("Content");
           

            textTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(MaxWidth-17,
				textTransform.GetComponent<RectTransform>().sizeDelta.y);
            textTransform.GetComponent<ContentSizeFitter>().SetLayoutVertical();

            float textRealHeight = textTransform.GetComponent<RectTransform>().rect.height;
            float textRealWidth = textTransform.GetComponent<Text>().preferredWidth;

            var bgTrans = item.transform.Find("Bg");
			  bgTrans.gameObject.SetActive(true);

			  float newWidth = textRealWidth + 30;
            // Worked example: with MaxWidth 528, a preferred width of 600 gives 630, capped to
            // 528, so the text is 498 wide. A preferred width of 100 gives a 130 bubble with 100
            // of text.
            if (newWidth > MaxWidth)
            {
                newWidth = MaxWidth;
            }
             textTransform.GetComponent<RectTransform>().sizeDelta =
				  new Vector2(newWidth - 30, textRealHeight);
             bgTrans.GetComponent<RectTransform>().sizeDelta =
				  new Vector2(newWidth, textRealHeight + 8);

			  // A text height of 60 gives a 68-high background, a 100-high item and an offset that
			  // grows by 115.
			  float itemHeight = textRealHeight + 40;
           
            RectTransform rectTransform = item.GetComponent<RectTransform>();
            rectTransform.localPosition = new Vector3(
                rectTransform.localPosition.x,
                -_contentHeight,
                1);
            rectTransform.sizeDelta = new Vector2(636, itemHeight);
            item.GetComponent<LayoutElement>().preferredHeight = itemHeight;

            _contentHeight = _contentHeight + itemHeight + 15;
            var tf = Txt_Content.GetComponent<RectTransform>();
            tf.sizeDelta = new Vector2(tf.sizeDelta.x, _contentHeight);

            // Moves the scrollbar to 0, which keeps the view on the newest entry.
            SR_Content.verticalScrollbar.value = 0;
        }
        /// <summary>
        /// Voice items skip text measuring: the background is hidden and the height is fixed at 70,
        /// so each voice item advances the offset by 85.
        /// </summary>
        private void SetVoiceSize(GameObject item)
        {
            DisplayUtils.SetParentTo(item.transform, Txt_Content.transform);
            var bgTrans = item.transform.Find("Bg");
            bgTrans.gameObject.SetActive(false);

		  int itemHeight = 70;
           
            RectTransform rectTransform = item.GetComponent<RectTransform>();
            rectTransform.localPosition = new Vector3(
				 rectTransform.localPosition.x,
				 -_contentHeight,
				 1);
            rectTransform.sizeDelta = new Vector2(636, itemHeight);
            item.GetComponent<LayoutElement>().preferredHeight = itemHeight;

			  _contentHeight = _contentHeight + itemHeight + 15;
			  var tf = Txt_Content.GetComponent<RectTransform>();
            tf.sizeDelta = new Vector2(tf.sizeDelta.x, _contentHeight);

            SR_Content.verticalScrollbar.value = 0;
        }

		  /// <summary>
		  /// Destroys an evicted item; a null item does nothing.
		  /// </summary>
		  private void DelMsg(GameObject item)
		  {
			  if (item != null && item.GetComponent<AttrMsgItem>() != null)
			  {
				  float itemHeight = item.GetComponent<AttrMsgItem>().itemHeight;

				  Destroy(item);
			  }
		  
			  if (item != null)
			  {
				  Destroy(item);
			  }
		  }

        /// <summary>
        /// Shows every text-bar channel button except the given one, which stands for the channel
        /// now selected.
        /// </summary>
        private void ShowAllChannelBut(Button but)
        {
            foreach (var b in _channelBtns)
            {
                b.gameObject.SetActive(b != but);
            }
        }
		/// <summary>
		/// Does the same for the voice bar's three buttons.
		/// </summary>
		private void ShowAllChannelInVoiceBut(Button but)
		{
			foreach (var b in _channelBtns2)
			{
				b.gameObject.SetActive(b != but);
			}
		}
        /// <summary>
        /// set 私聊用户列表
        /// </summary>
        private void SetPriUserList()
        {
            // Rebuilds and opens the partner list on the active bar. Each entry's GameObject is
            // named with its 1-based index, and PriUserClick parses that name back into a list
            // position. An empty list leaves the container open but empty.
            GameObject priListGo = _isVoicePanel ? Go_PrivateList2 : Go_PrivateList;
            DisplayUtils.DestoryAllChildren(priListGo.transform);
            priListGo.gameObject.SetActive(true);

            var list = MainInterfaceController.Instance.PrivateChatUserList;

            if (list.Count == 0)
            {
                return;
            }

            int i = 0;
            foreach (var priUser in list)
            {
                var btnGo = DisplayUtils.CreateUiToParent("GUI/MainInterface/PrivateName",
                                    priListGo.transform);
                btnGo.transform.GetChild(0).GetComponent<Text>().text = priUser[1];
				if (priUser[2] == "1")
				{
					btnGo.transform.GetChild(0).GetComponent<Text>().color = Color.red;
				}
                btnGo.name = (i + 1).ToString();

                // Assigning the handler replaces any earlier one instead of stacking handlers.
                EventTriggerListener.Get(btnGo).onClick = PriUserClick;
                ++i;
            }
        }

        /// <summary>
        /// 私聊某人
        /// </summary>
        /// <param name="go"></param>
        private void PriUserClick(GameObject go)
        {
            // Maps the clicked entry back to its list position: name "3" selects element 2. It
            // then clears that entry's unread flag, passes the entry to AddIntoPriList and
            // switches to Whisper for that partner.
            Go_PrivateList.gameObject.SetActive(false);

            int i = int.Parse(go.name) - 1;
            _curChoosePri = MainInterfaceController.Instance.PrivateChatUserList[i];
			_curChoosePri[2] = "0";
			MainInterfaceController.Instance.AddIntoPriList(_curChoosePri);
            this.SetCurChannel(ChatChannel.Whisper);
        }

        /// <summary>
        /// Clears the trumpet flag so SetCurChannel shows the plain world icon and keeps its
        /// same-channel early return.
        /// </summary>
        private void OnWorldBtn()
        {
            _isHorn = false;
            this.SetCurChannel(ChatChannel.World);
        }

        private void OnLeagueBtn()
        {
            _isHorn = false;
            this.SetCurChannel(ChatChannel.League);
        }

        /// <summary>
        /// Does not switch channel yet; it only opens the partner list, and picking a partner there
        /// performs the switch.
        /// </summary>
        private void OnWhisperBtn()
        {
            _isHorn = false;
            this.SetPriUserList();
        }

        /// <summary>
        /// Selects World with the trumpet flag set, which forces a rebuild even when World is
        /// already current.
        /// </summary>
        private void OnTrumpetBtn()
        {
            _isHorn = true;
            this.SetCurChannel(ChatChannel.World);
        }

        private void OnSystemBtn()
        {
		    _isHorn = false;
            this.SetCurChannel(ChatChannel.System);
        }

        /// <summary>
        /// 频道按钮
        /// </summary>
        private void OnChanelBtn()
        {
            // Opens or closes the text bar's channel menu together with the backdrop mask that
            // closes it.
            Go_Channels.SetActive(!Go_Channels.activeSelf);
			BackMask.gameObject.SetActive(!BackMask.gameObject.activeSelf);
        }

		/// <summary>
		/// The same toggle for the voice bar's menu and mask.
		/// </summary>
		private void OnChanelBtn2()
		{
			Go_Channels2.SetActive(!Go_Channels2.activeSelf);
			BackMask2.gameObject.SetActive(!BackMask2.gameObject.activeSelf);
		}

        /// <summary>
        /// 切换到语音模式
        /// </summary>
        private void OnChangeVoiceBtn()
        {
			// Swaps to the voice bar, then reapplies the current channel so the voice bar's icon
			// and buttons match it. For World without the trumpet, League and System, the list is
			// not rebuilt.
			_isVoicePanel = true;
            transform.FindChild("Bottom").gameObject.SetActive(false);
            transform.FindChild("Bottom2").gameObject.SetActive(true);
			SetCurChannel(_curChannel);
        }

        /// <summary>
        /// 切换到输入模式
        /// </summary>
        private void OnChangeInputBtn()
        {
			// Swaps back to the text bar and resyncs its icon and buttons the same way.
			_isVoicePanel = false;
            transform.FindChild("Bottom2").gameObject.SetActive(false);
            transform.FindChild("Bottom").gameObject.SetActive(true);
			SetCurChannel(_curChannel);
        }

		/// <summary>
		/// 关闭任何子菜单弹窗
		/// </summary>
		private void OnBackMaskClick()
        {
			// Closes only the active bar's channel menu, partner list and mask; the hidden bar's
			// menus are left as they are.
			if(_isVoicePanel)
			{
				Go_Channels2.gameObject.SetActive(false);
				Go_PrivateList2.gameObject.SetActive(false);
				BackMask2.gameObject.SetActive(false);
			}
			else
			{
				Go_Channels.gameObject.SetActive(false);
				Go_PrivateList.gameObject.SetActive(false);
				BackMask.gameObject.SetActive(false);
			}
        }

        /// <summary>
        /// ON LOAD
        /// </summary>
        protected override void Awake()
        {
            // All menus and masks start hidden. The voice-bar buttons share the text bar's
            // handlers.
            base.Awake();
            
            Go_Channels.SetActive(false);
			Go_Channels2.SetActive(false);
            Go_PrivateList.SetActive(false);
			Go_PrivateList2.SetActive(false);
            BackMask.gameObject.SetActive(false);
			BackMask2.gameObject.SetActive(false);

            Btn_Channel.onClick.AddListener(this.OnChanelBtn);
            Btn_Trumpet.onClick.AddListener(this.OnTrumpetBtn);
            Btn_Whisper.onClick.AddListener(this.OnWhisperBtn);
            Btn_League.onClick.AddListener(this.OnLeagueBtn);
            Btn_World.onClick.AddListener(this.OnWorldBtn);
             Btn_System.onClick.AddListener(this.OnSystemBtn);
			Btn_Channel2.onClick.AddListener(this.OnChanelBtn2);
			Btn_Whisper2.onClick.AddListener(this.OnWhisperBtn);
			Btn_League2.onClick.AddListener(this.OnLeagueBtn);
			Btn_World2.onClick.AddListener(this.OnWorldBtn);

			BackMask.onClick.AddListener(OnBackMaskClick);
			BackMask2.onClick.AddListener(OnBackMaskClick);


            ChangeToInputBtn.onClick.AddListener(OnChangeInputBtn);
            ChangeToVoiceBtn.onClick.AddListener(OnChangeVoiceBtn);

            // The arrays and icon images must exist before the SetCurChannel call below reads
            // them.
            _channelBtns = new Button[]
			{
				Btn_Trumpet, Btn_Whisper, Btn_League, Btn_World, Btn_System
			};

			_channelBtns2 = new Button[]
			{
				Btn_Whisper2,
				Btn_League2, Btn_World2
			};

			image_Channel = Btn_Channel.transform.FindChild("Image").GetComponent<Image>();
			image_Channel2 = Btn_Channel2.transform.FindChild("Image").GetComponent<Image>();
            image_Trumpet = Btn_Trumpet.transform.FindChild("Image").GetComponent<Image>();
            image_Whisper = Btn_Whisper.transform.FindChild("Image").GetComponent<Image>();
            image_League = Btn_League.transform.FindChild("Image").GetComponent<Image>();
            image_World = Btn_World.transform.FindChild("Image").GetComponent<Image>();
            image_System = Btn_System.transform.FindChild("Image").GetComponent<Image>();

			
            // Starts on World. This copies icon sprites as they are at this moment, before the
            // localized sprites below are loaded.
            SetCurChannel(ChatChannel.World);
			//添加本地化
			CachedTransform.FindChild("Bottom/InputField/Placeholder").GetComponent<Text>().text
				= Singleton<LanguageSystem>.Instance.getText("MainInterFaceView", "chatTips");

			//添加资源本地化
			//语音按钮
			string path = ResourceManager.GetPath(false, true, "Main/zi-anzhushuohua");//在国家表达方式中现定为main文件夹中
			CachedTransform.Find("Bottom2/VoiceSendBtn/Image").GetComponent<Image>().sprite =
				Resources.Load<Sprite>(path);

			//系统频道按钮
			path = ResourceManager.GetPath(false, true, "Main/zi_xitong");
			CachedTransform.Find("Bottom/Channels/SystemBtn/Image").GetComponent<Image>().sprite = 
				Resources.Load<Sprite>(path);

			//世界频道按钮
			path = ResourceManager.GetPath(false, true, "Main/zi-shijie");
			CachedTransform.Find("Bottom/Channels/WorldBtn/Image").GetComponent<Image>().sprite =
				Resources.Load<Sprite>(path);

			// Both bars' ChannelBtn images get the world icon, matching the World channel selected
			// above.
			path = ResourceManager.GetPath(false, true, "Main/zi-shijie");
			CachedTransform.Find("Bottom2/ChannelBtn/Image").GetComponent<Image>().sprite =
				Resources.Load<Sprite>(path);

			path = ResourceManager.GetPath(false, true, "Main/zi-shijie");
			CachedTransform.Find("Bottom2/Channels/WorldBtn/Image").GetComponent<Image>().sprite =
				Resources.Load<Sprite>(path);

			path = ResourceManager.GetPath(false, true, "Main/zi-shijie");
			CachedTransform.Find("Bottom/ChannelBtn/Image").GetComponent<Image>().sprite =
				Resources.Load<Sprite>(path);

			//工会频道按钮
			path = ResourceManager.GetPath(false, true, "Main/zi-gonghui");
			CachedTransform.Find("Bottom/Channels/LeagueBtn/Image").GetComponent<Image>().sprite = 
				Resources.Load<Sprite>(path);

			path = ResourceManager.GetPath(false, true, "Main/zi-gonghui");
			CachedTransform.Find("Bottom2/Channels/LeagueBtn/Image").GetComponent<Image>().sprite =
				Resources.Load<Sprite>(path);

			//发送
			path = ResourceManager.GetPath(false, true, "Main/zi-fasong");
			CachedTransform.Find("Bottom/SendBtn/Image").GetComponent<Image>().sprite = 
				Resources.Load<Sprite>(path);

			//喇叭
			path = ResourceManager.GetPath(false, true, "Main/zi-laba");
			CachedTransform.Find("Bottom/Channels/TrumpetBtn/Image").GetComponent<Image>().sprite = 
				Resources.Load<Sprite>(path);

			//私聊
			path = ResourceManager.GetPath(false, true, "Main/zi-siliao");
			CachedTransform.Find("Bottom/Channels/WhisperBtn/Image").GetComponent<Image>().sprite =
				Resources.Load<Sprite>(path);

			path = ResourceManager.GetPath(false, true, "Main/zi-siliao");
			CachedTransform.Find("Bottom2/Channels/WhisperBtn/Image").GetComponent<Image>().sprite =
				Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Removing the handler before adding it keeps repeated enables from subscribing it twice.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            ChatManager.Instance.NewMessageReceived -= Instance_NewMessageReceived;
            ChatManager.Instance.NewMessageReceived += Instance_NewMessageReceived;
        }

        /// <summary>
        /// Unsubscribes so ChatManager stops calling into a disposed view.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
            ChatManager.Instance.NewMessageReceived -= Instance_NewMessageReceived;
        }
        //停止录音
        protected override void OnDisable()
        {
            // Detaches the clip from the microphone button's audio source.
            base.OnDisable();
            _microPhone.AudioS.clip = null;
        }
    }
}
