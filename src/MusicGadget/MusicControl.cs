/*
 * Builds a touch music control that shows album controls and a slide-out selection bar, and talks
 * to an external agent through a remoting interface to read playlists, edit them and close its
 * connection. The constructor sets up logging and a per-user data folder, loads the XAML, hides
 * the transport and progress parts in portal mode, then calls Music_Control to create the timers,
 * delegates and shared mutexes before it loads the language resources and hooks the per-frame
 * rendering callback. InitSelectBar places the bar and wires its handlers; each menu mouse-down
 * then shows or hides the two player entries from registry checks. When an album is deleted, its
 * control is removed from xMusicAlbum, the array is compacted and a background save is started.
 * Most of the state lives in shared flag fields, and the two static mutexes are shared by every
 * instance in the process.
 */
using Remoting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using AlbumControlLibrary;
using MusicSelectBarControl;
using static MusicGadget.AlbumXML;
using static MusicGadget.PlayerSettingXML;
using ShareUtilityLib;
using System.Diagnostics.CodeAnalysis;

namespace MusicGadget
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class MusicControl : UserControl
    {
        public event dlWMCloseDelegate dlWMCloseDelegateHandler;

        public bool bIsVisible = false;
        /// <summary>
        /// Album controls on screen. Deletion compacts this array, so an index recorded before a
        /// deletion may point at a different album afterwards.
        /// </summary>
        AlbumControlLibrary.MusicAlbum[] xMusicAlbum;
        /// <summary>
        /// Counts the albums whose AlbumInfo.AlbumID is 1; it is recounted from scratch whenever
        /// the array is compacted.
        /// </summary>
        int iNumAlbumOutside = 0;
        string sCurrentDropPlaylist = "";
        bool bIsUCfocus = false;
        System.Windows.Point pAlbumSelect;
        bool bAlbumIsFadIn = false;
        int iAnimationDoneCount = 0;

        bool bCanMove = false;
        bool bMouseDown = false;

        SelectBarControl selectBar = new SelectBarControl();

        Storyboard sbRotateCD = new Storyboard();

        DateTime MouseDownTime = new DateTime();

        MTGesture.CustomControl1 MTGesture = new MTGesture.CustomControl1();

        Point pMouseInitialPoint = new Point();
        Point pObjectInitialPoint = new Point();

        bool bIsFirstTime = true;
        int preMenuItemName = -1;
        public bool bCanMinimize = true;
        bool bIsPlaylistAlbumSet = false;

        int iTryPlayers = 0;

        int iNowPlayer = -1;
        int iVolume = 50;

        /// <summary>
        /// Both System.Timers timers fire every 1000 ms on a thread-pool thread, so any UI work in
        /// their handlers must go through the Dispatcher.
        /// </summary>
        System.Timers.Timer tmrSongText = new System.Timers.Timer(1000);
        System.Timers.Timer tTmrTimeProgressUpdate = new System.Timers.Timer(1000);
        string sSongText = "";

        public bool bDisableMouseMove = false;

        /// <summary>
        /// Starts as "playing" until a player status is received.
        /// </summary>
        int iPlayerStatus = (int)AlbumipControlStatus.PlayerPlaying;

        MusicSet xMusicControl = new MusicSet();

        public bool bDontMove = false;
        int iCurrentStatus = -1;
        DispatcherTimer dispatcherTimer;
        DispatcherTimer dispatcherBtnHiddenTimer;
        DispatcherTimer dispatcherReReadAlbumTimer;

        DispatcherTimer dispatcherDoubleClickTimer;
        DispatcherTimer dispatcherAlowChangeTimer;
        DispatcherTimer dispatcherBtnEditPlylistTimer;
        DispatcherTimer dispatcherCheckUnknowPlayStateTimer;

        double dCurrendSpeed = 50;
        bool isDragging = false;
        bool bCanPressBtnEditPlylist = true;

        int iSongTextCount = 1;

        /// <summary>
        /// Index into xMusicAlbum of the album to remove, kept as a string and parsed with
        /// Convert.ToInt32; an empty string means no removal is pending.
        /// </summary>
        string sRecodWhichItemHasBeenDeleted = "";

        int xCurrentUserDoubleClickMusicAlbumID = -1;

        List<AlbumControlLibrary.MusicAlbum> lTmpXmusicAlbumList = new List<AlbumControlLibrary.MusicAlbum>();
        List<string> lXmusicAlbumGUIDList = new List<string>();
        dlMenuClickedHandlerDelegate mydlMenuClickedHandlerDelegate;
        dlAlbumDragOutHandlerDelegate mydlAlbumDragOutHandlerDelegate;

        double dCDEnd = 10;
        TransformGroup DoRotateTransformGroup = new TransformGroup();
        /// <summary>
        /// Indexed in parallel with xMusicAlbum: the deletion path removes the entry at the same
        /// index as the album control.
        /// </summary>
        List<AlbumArrayListUnit> xAlbumSettingArray = new List<AlbumArrayListUnit>();
        private Remoting.AgentRemotingCreator xCreatorAgent;

        bool bCanDoMouseUpFunction = true;
        bool bCDCanRotate = true;
        private Remoting.AgentRemotingInterface IRemotingClient = null;

        List<Remoting.DropSongListUnit> lGetDropSongList = new List<Remoting.DropSongListUnit>();
        string GetAddListName = "";

        Thread SaveThread;
        static Mutex SaveMutex;
        static Mutex GetAlbumArtMutex;

        double OriginalWidth = 1920;
        double OriginalHeight = 1080;

        bool bPortalMode = false;

        public CultureInfo UICulture;

        bool bAllowChange = true;
        public ResourceManager multiLanguage;
        public string sAutoLaunch;
        public string sExit;
        List<ListUnit> lPlayLists = new List<ListUnit>();

        public ShareUtilityLib.UnhandledExceptionLogger UELogger;

        bool bHiddebButtonTimerStart = false;
        bool bDoNotMove = false;
        bool bBringiTunesToTop = false;
        string xCurrentGUID;
        bool bCurrentAlbumHadBeenDeleted = false;
        public int iIRemotingClientCount = 0;
        bool bPlayerChangeEventUI = false;
        bool bCDTimerStart = false;
        int iTrueExistsListNum = 0;
        bool bIsAlbumCannotBePlayed = false;
        double dRotateAngle = 0;
        double dPowerFactor = 0;
        bool bCDStart = false;
        bool bCDEnd = false;
        double dCDStart = 0;
        DateTime dtLastTime;
        bool bIsAlbumFadeInOver = false;
        int iCurrentVloume = 0;
        int iLastTimeVolume = 0;
        bool bAlbumHasDelete = false;
        bool bDoubleClickTimeStart = false;
        int bAlbumMouseDownCount = 0;
        AlbumControlLibrary.MusicAlbum xDoubleClickCurrsorAlbum;
        bool bMusicAlbumMouseUp = false;
        System.Windows.Point GestureLocation;
        System.Windows.Point GestureBeginLocation;
        bool bIsGestureBegin = false;
        bool bFakePantoDrag = false;
        int iPanOffsetStart = 0;
        int iPanOffset = 0;
        int iFakeDragStart = 0;
        int iFakeDragOffset = 0;
        int iZoomOffsetStart = 0;
        int iZoomOffset = 0;
        int iOffsetTempValue = 0;
        bool bPlaylistResult = false;
        bool bGetDrop = false;
        bool bDropRedownLoadAlbumArt = false;
        bool bDropSuccess = false;
        DragEventArgs DragHandler;
        string AlbumGUID;
        int DropSourceId = 0;
        int DropPlaylistID = 0;
        int DropTrackID = 0;
        int DropTrackDatabaseID = 0;
        bool bIsPlayingDropOneSong = false;
        bool bAlreadySetMode = false;
        public bool bIsSmall = false;
        bool bIsAllFailed = false;
        bool bIsFirstTimeInPortal = false;
        double dCalculatedScaleFactorX = 0;
        double dCalculatedScaleFactorY = 0;
        bool bInitReady = false;
        bool bDragTime = false;
        bool bDragVolume = false;
        double dTagTime = 0;
        bool bReallyCanMove = false;
        bool bHasOffSet = false;
        bool bScatteredAlbumFadeIn = false;
        bool bCanAlbumFadeIn = false;
        double dTapOriginX = 0;
        double dTapOriginY = 0;
        double dTapIntervalX = 0;
        double dTapIntervalY = 0;
        int iLunchiTunesCount = 0;
        bool bAgentCanReadLastTimePlayInfoXML = false;
        object xCursorAlbum;
        bool bIsPlaybyBtnorHitCD = false;
        AlbumSettingUnit xMine;
        bool bIsAlbumInfoSaveDone = false;
        PlayerSettingUnit xPlayerSettingMine;
        bool bIsScatteredMode = false;
        int iCurrentRunRork = 0;
        public CultureInfo HelpFileUICulture;

        string sLastTimeInfo = "";
        int iCurrentPlayAlbumID = -1;
        string sTmpInfo = "";
        List<AlbumSettingUnit> lAlbumList = new List<AlbumSettingUnit>();
        List<PlayerSettingUnit> lPlayerSettingList = new List<PlayerSettingUnit>();
        ImagePool xImagePool = new ImagePool();
        BackgroundWorker myWorker = new BackgroundWorker();
        BackgroundWorker myWorkerDropInfo = new BackgroundWorker();
        BackgroundWorker myWorkerLunchCDUI = new BackgroundWorker();
        List<string> lGetListAlbumArt = new List<string>();
        string[] Countrys = new string[] { "de", "it", "ja", "pt", "es", "sv", "cs", "el", "ru", "bg", "lv", "et", "lt", "sk", "sl", "ko", "fi", "tr", "nl", "hu", "no", "bg" };

        /// <summary>
        /// The flag picks portal mode, in which the control cannot be dragged or minimised and the
        /// play, next, previous, launch, time and volume parts are collapsed. An exception at any
        /// step is swallowed, so every step after it is left undone.
        /// </summary>
        public MusicControl(bool bIsPortalMode)
        {
            try
            {
                // Passes the logger a registry key path and a value name; CheckAndEnableLogging
                // decides from these whether logging is turned on.
                UELogger = new ShareUtilityLib.UnhandledExceptionLogger("Software\\Microsoft\\Windows\\CurrentVersion\\Run",
                    "EnableMusicGadgetLog");
                UELogger.CheckAndEnableLogging();

                string TGdirectory = System.Environment.GetEnvironmentVariable("APPDATA") + @"\TouchGadget";
                // Directory.CreateDirectory returns without error when the folder already exists,
                // so repeated starts are fine.
                if (!File.Exists(TGdirectory))
                {
                    Directory.CreateDirectory(TGdirectory);
                }
                bPortalMode = bIsPortalMode;
                InitializeComponent();
                if (bIsPortalMode)
                {
                    this.bDisableMouseMove = true;
                    this.bCanMinimize = false;
                    bIsFirstTimeInPortal = true;
                    btn_Play.Visibility = Visibility.Collapsed;
                    btn_Next.Visibility = Visibility.Collapsed;
                    btn_Prev.Visibility = Visibility.Collapsed;
                    btn_Lunch.Visibility = Visibility.Collapsed;
                    canvasTime.Visibility = Visibility.Collapsed;
                    canvasVolumeProgress.Visibility = Visibility.Collapsed;
                }
                // Timers and delegates must exist before anything below can trigger their
                // handlers.
                Music_Control();
                if (bIsPortalMode)
                {
                    // Only portal mode closes the remoting connection when the UI dispatcher shuts
                    // down.
                    this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);
                }

                // Looks up localized strings under this base name in the executing assembly;
                // SetText applies them for the culture in UICulture.
                multiLanguage = new System.Resources.ResourceManager("mediaPlayer.LanguageResources.MusicGadget", System.Reflection.Assembly.GetExecutingAssembly());
                SetText(multiLanguage, UICulture);

                // Runs CompositionTarget_Rendering once per rendered WPF frame for as long as the
                // handler stays attached.
                CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
                // Turns off pen flicks on the control, its layout root and the album art, so quick
                // strokes reach the control's own handlers and are not turned into system flick
                // gestures.
                Stylus.SetIsFlicksEnabled(this, false);
                Stylus.SetIsFlicksEnabled(LayoutRoot, false);
                Stylus.SetIsFlicksEnabled(imgAlbumArt, false);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// A LanguageOverride string under the HKCU OEM key overrides the user's UI culture. A
        /// missing key or value, or a name CultureInfo rejects (it throws, which the catch
        /// handles), falls back to CultureInfo.CurrentUICulture.
        /// </summary>
        private CultureInfo GetUICulture()
        {
            CultureInfo cultureInfo;
            try
            {
                Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.CurrentUser;
                if (rkey.OpenSubKey("SOFTWARE\\OEM\\TouchSuite") != null)
                {
                    if (rkey.OpenSubKey("SOFTWARE\\OEM\\TouchSuite").GetValue("LanguageOverride") != null)
                    {
                        cultureInfo = CultureInfo.GetCultureInfo(rkey.OpenSubKey("SOFTWARE\\OEM\\TouchSuite").GetValue("LanguageOverride").ToString());
                    }
                    else
                    {
                        cultureInfo = CultureInfo.CurrentUICulture;
                    }
                }
                else
                {
                    cultureInfo = CultureInfo.CurrentUICulture;
                }                
            }
            catch (System.Exception)
            {
                cultureInfo = CultureInfo.CurrentUICulture;
            }

            // Folds the traditional-Chinese region cultures into one neutral culture, so a single
            // resource set serves all of them; for example an override of "zh-HK" returns zh-Hant,
            // while "fr-FR" is returned unchanged.
            if (cultureInfo.Name == "zh-TW" || cultureInfo.Name == "zh-HK" || cultureInfo.Name == "zh-MO" || cultureInfo.Name == "zh-CHT")
            {
                cultureInfo = CultureInfo.GetCultureInfo("zh-Hant");
            }

            return cultureInfo;

        }

        PlayerState xPlayerState = new PlayerState();

        ButtonState xButtonState = new ButtonState();

        double dCurrentScaleFactor;
        public double dScaleFactor
        {
            get
            {
                return dCurrentScaleFactor;
            }
            set
            {
                dCurrentScaleFactor = value;
            }
        }

        /// <summary>
        /// Errors are ignored because shutdown continues either way.
        /// </summary>
        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            try
            {
                if (this.IRemotingClient != null)
                {
                    this.IRemotingClient.DeleteConnection();
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Creates and wires the timers but starts none of them; each is started elsewhere when it
        /// is needed.
        /// </summary>
        public void Music_Control()
        {
            tmrSongText.Elapsed += new System.Timers.ElapsedEventHandler(tmr_Elapsed);
            tTmrTimeProgressUpdate.Elapsed += new System.Timers.ElapsedEventHandler(tTmrTimeProgressUpdate_Elapsed);
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick +=new EventHandler(dispatcherTimer_Tick);
            // A single-argument TimeSpan counts 100 ns ticks, so 66000 ticks is 6.6 ms, which
            // makes this the fastest UI-thread timer.
            dispatcherTimer.Interval = new TimeSpan(66000);

            dispatcherBtnHiddenTimer = new DispatcherTimer();
            dispatcherBtnHiddenTimer.Tick += new EventHandler(dispatcherBtnHiddenTimer_Tick);
            // Buttons hide after 5 s; the tick handler stops the timer, so each Start gives one
            // hide.
            dispatcherBtnHiddenTimer.Interval = new TimeSpan(0, 0, 5);

            dispatcherReReadAlbumTimer = new DispatcherTimer();
            dispatcherReReadAlbumTimer.Tick += new EventHandler(dispatcherReReadAlbumTimer_Tick);
            dispatcherReReadAlbumTimer.Interval = new TimeSpan(0, 0, 2);

            dispatcherDoubleClickTimer = new DispatcherTimer();
            dispatcherDoubleClickTimer.Tick += new EventHandler(dispatcherDoubleClickTimer_Tick);
            // 300 ms window for telling a double tap from a single tap.
            dispatcherDoubleClickTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);

            dispatcherBtnEditPlylistTimer = new DispatcherTimer();
            dispatcherBtnEditPlylistTimer.Tick += new EventHandler(dispatcherBtnEditPlylistTimer_Tick);
            dispatcherBtnEditPlylistTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);

            dispatcherAlowChangeTimer = new DispatcherTimer();
            dispatcherAlowChangeTimer.Tick += new EventHandler(dispatcherAlowChangeTimer_Tick);
            // 800 ms gap before bAllowChange may permit another change.
            dispatcherAlowChangeTimer.Interval = new TimeSpan(0, 0, 0, 0, 800);

            // Wraps these methods in delegates that are stored in fields, so they can be invoked
            // later through the delegate fields.
            mydlMenuClickedHandlerDelegate = new dlMenuClickedHandlerDelegate(TrySettingSelectBarData);
            mydlAlbumDragOutHandlerDelegate = new dlAlbumDragOutHandlerDelegate(SettingAlbumData);
            dispatcherCheckUnknowPlayStateTimer = new DispatcherTimer();
            dispatcherCheckUnknowPlayStateTimer.Tick += new EventHandler(dispatcherCheckUnknowPlayStateTimer_Tick);
            // Polls every 10 ms while the play state is unknown.
            dispatcherCheckUnknowPlayStateTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);

            string fileName = System.Reflection.Assembly.GetExecutingAssembly().Location;
            System.IO.FileSystemInfo fi = new System.IO.FileInfo(fileName);
            string exeName = fi.Name;
            // Unnamed mutexes serialise threads within this process only. Being static they are
            // shared by every instance, so they are made only once.
            if (SaveMutex == null)
            {
                SaveMutex = new Mutex();
                GetAlbumArtMutex = new Mutex();
            }
        }

        /// <summary>
        /// Returns true only when CheckIsAlbumDeleteFunction accepts the sender; the save thread
        /// then starts even if no removal index was recorded. A null or empty xMusicAlbum makes it
        /// return false.
        /// </summary>
        bool DeleteAlbumListNotExistFunction(object sender)
        {
            try
            {
                this.bAlbumHasDelete = false;
                // Discards the cached playlists before asking the agent for a fresh list; with no
                // client connected the list stays empty.
                this.lPlayLists.Clear();

                if (IRemotingClient != null)
                {
                    this.lPlayLists = IRemotingClient.GetPlayLists(false);
                }

                if (this.CheckIsAlbumDeleteFunction(sender) == true)
                {
                    ((MusicAlbum)sender).AlbumInfo.AlbumID = 2;

                    if (xMusicAlbum.Length <= 0)
                        return false;

                    // The new array is one slot shorter. For example, with 5 albums and index "2",
                    // slot 2 is nulled and slots 0, 1, 3 and 4 move into positions 0 to 3.
                    AlbumControlLibrary.MusicAlbum[] tmpXmsuciAlbum = new MusicAlbum[xMusicAlbum.Length - 1];
                    if (sRecodWhichItemHasBeenDeleted != "")
                    {
                        try
                        {
                            // Collapses the album and drops it from the image pool before its slot
                            // is cleared, so it is no longer shown once the array no longer holds
                            // it.
                            xMusicAlbum[Convert.ToInt32(sRecodWhichItemHasBeenDeleted)].Visibility = Visibility.Collapsed;
                            this.xImagePool.RemoveAlbum(xMusicAlbum[Convert.ToInt32(sRecodWhichItemHasBeenDeleted)]);

                            this.xMusicAlbum[Convert.ToInt32(sRecodWhichItemHasBeenDeleted)] = null;
                            // Removes the setting entry at the same index, which keeps
                            // xAlbumSettingArray aligned with the album array.
                            xAlbumSettingArray.Remove(xAlbumSettingArray[Convert.ToInt32(sRecodWhichItemHasBeenDeleted)]);
                            int iTmpSetMusicAlbum = 0;
                            this.iNumAlbumOutside = 0;

                            if (xMusicAlbum != null)
                            {
                                // Copies the non-null slots in order, counting the albums whose
                                // AlbumID is 1 as it goes.
                                for (int iTmpI = 0; iTmpI < xMusicAlbum.Length; iTmpI++)
                                {
                                    if(xMusicAlbum[iTmpI] != null)
                                    {
                                        tmpXmsuciAlbum[iTmpSetMusicAlbum] = xMusicAlbum[iTmpI];

                                        if (tmpXmsuciAlbum[iTmpSetMusicAlbum].AlbumInfo.AlbumID == 1)
                                            this.iNumAlbumOutside ++;
                                        iTmpSetMusicAlbum++;
                                    }                            
                                }
                            }
                            this.xMusicAlbum = null;
                            this.xMusicAlbum = new AlbumControlLibrary.MusicAlbum[tmpXmsuciAlbum.Length];
                            this.xMusicAlbum = tmpXmsuciAlbum;
                            // The compacted array, with every index after the removed slot shifted
                            // down by one, is handed to ResetXAlbumSettingArray.
                            ResetXAlbumSettingArray(xMusicAlbum);
                            this.bAlbumHasDelete = false;
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                    // Album state is saved on a separate thread so the UI thread does not wait for
                    // the write.
                    this.BeginSaveAlbumInfoThread();

                    return true;


                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Fires once 5 s after it is started: it plays the sbBtnHidden storyboard from the
        /// resources and stops itself. If the resource is missing, the exception is caught and the
        /// timer is not stopped.
        /// </summary>
        private void dispatcherBtnHiddenTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                Storyboard sbBtnHidden = this.FindResource("sbBtnHidden") as Storyboard;
                sbBtnHidden.Begin(this, true);
                bCanAlbumFadeIn = false;
                bHiddebButtonTimerStart = false;
                dispatcherBtnHiddenTimer.Stop();
            }
            catch (System.Exception)
            {

            }           
        }

        /// <summary>
        /// Exposes the InkCanvas that the control is moved with.
        /// </summary>
        public InkCanvas MovAbleObject
        {
            get { return MoveTarget; }
        }

        string sselectbarwmptext = null;
        string sselectbaritunestext = null;
        /// <summary>
        /// A null backing field falls back to a built-in label, so assigning null brings the
        /// default back on the next read.
        /// </summary>
        string sSelectBarWMPText
        {
            get
            {
                if (sselectbarwmptext == null)
                {
                    sselectbarwmptext = "Media Player";
                }
                return sselectbarwmptext;
            }
            set
            {
                sselectbarwmptext = value;
            }
        }

        string sSelectBarITUNESText
        {
            get
            {
                if (sselectbaritunestext == null)
                {
                    sselectbaritunestext = "iTunes";
                }
                return sselectbaritunestext;
            }
            set
            {
                sselectbaritunestext = value;
            }
        }

        /// <summary>
        /// Adds the bar to myMusic at (-270, 380) with two menu entries, wires its drag, menu,
        /// speed and check callbacks, and sets a ZIndex of -20 so it is drawn beneath sibling
        /// elements with a higher ZIndex.
        /// </summary>
        void InitSelectBar()
        {
            try
            {
                Canvas.SetLeft(selectBar, -270);
                Canvas.SetTop(selectBar, 380);

                myMusic.Children.Add(selectBar);
                selectBar.SetAlbumInfo(SelectControlAlbumTypeEnum.SelectControlAlbumTypeEnum_PlayList, LayoutRoot, this);
                // The same label properties are passed again when entries are hidden or restored,
                // so a label changed between the two calls would no longer match its entry.
                selectBar.AddMenuItem(new System.Uri(GetURL("WMP_Icon.png"), System.UriKind.RelativeOrAbsolute), sSelectBarWMPText);
                selectBar.AddMenuItem(new System.Uri(GetURL("ITunes_Icon.png"), System.UriKind.RelativeOrAbsolute), sSelectBarITUNESText);
                selectBar.AddAlbumDragInHandler(new AlbumDragEventHandler(AlbumDragInHandler));
                selectBar.AddAlbumDragOutHandler(new AlbumDragEventHandler(AlbumDragOutHandler));
                selectBar.AddMenuClickedHandler(new MenuEventHandler(MenuClickedHandler));
                selectBar.AddSpeedChangedHandler(new SpeedEventHandler(SpeedChangeHandler));
                selectBar.DelCheckIsAlbumDelete = new CheckIsAlbumDeleteDelegate(ForSelectBarCheckIsAlbumDeleteFunction);
                selectBar.DelCheckIsAlbumAdd = new CheckIsAlbumAddDelegate(RequestEditPlaylist);
                selectBar.CloseSelectBar = new CloseSelectBarDelegate(CloseSelectBar);
                selectBar.FirstTimeHidden();
                selectBar.dlBarMouseDownDelegateHandler += new SelectBarControl.dlBarMouseDownDelegate(selectBar_dlBarMouseDownDelegateHandler);
                
                selectBar.dlBarMenuMouseDownDelegateHandler += new SelectBarControl.dlBarMenuMouseDownDelegate(selectBar_dlBarMenuMouseDownDelegateHandler);
                Panel.SetZIndex(selectBar, -20);
            }
            catch (System.Exception)
            { }
        }

        void CloseSelectBar()
        {
        }

        /// <summary>
        /// Runs on every menu mouse-down, so each opening of the menu reflects the registry at that
        /// moment.
        /// </summary>
        void selectBar_dlBarMenuMouseDownDelegateHandler()
        {
            try
            {
                // The first entry is shown only when this Active Setup component key exists under
                // HKLM; a registry error also leaves it shown.
                if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Active Setup\\Installed Components\\{22d6f312-b0f6-11d0-94ab-0080c74c7e95}") == null)
                {
                    selectBar.RemoveMenuUselessItem(this.sSelectBarWMPText);
                }
                else
                {
                    selectBar.AddBackMenuItem(this.sSelectBarWMPText);
                }
            }
            catch
            {
                selectBar.AddBackMenuItem(this.sSelectBarWMPText);
            }

            try
            {
                // The second entry is shown only when the vendor key exists and its application
                // subkey holds a "SM Shortcut Installed" value. A missing subkey makes OpenSubKey
                // return null, and the resulting exception, like a denied write-access open, is
                // caught and hides the entry.
                if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Apple Computer, Inc.") != null)
                {
                    if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Apple Computer, Inc.\\iTunes", true).GetValue("SM Shortcut Installed") == null)
                    {
                        selectBar.RemoveMenuUselessItem(this.sSelectBarITUNESText);
                    }
                    else
                    {
                        selectBar.AddBackMenuItem(this.sSelectBarITUNESText);
                    }
                }
                else
                {
                    selectBar.RemoveMenuUselessItem(this.sSelectBarITUNESText);
                }

            }
            catch
            {
                selectBar.RemoveMenuUselessItem(this.sSelectBarITUNESText);
            }
        }

        public bool DoNotMove
        {
            get
            {
                return bDoNotMove;
            }
            set
            {
                bDoNotMove = value;
            }
        }

        private void selectBar_dlBarMouseDownDelegateHandler()
        {
        }

        void dispatcherBtnEditPlylistTimer_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the flag before calling the agent, so repeated requests do nothing until the flag
        /// is set true again; the flag is cleared even when no client is connected.
        /// </summary>
        void RequestEditPlaylist()
        {
            try
            {
                if (this.bCanPressBtnEditPlylist == true)
                {
                    this.bCanPressBtnEditPlylist = false;
                    if (IRemotingClient != null)
                    {
                        IRemotingClient.EditPlaylist();
                    }
                }
            }
            catch (System.Exception)
            { }
        }
    }
}
