/*
 * Handles the gadget's button presses, the dragging of the album-art control, the fading in and
 * out of the album slots, and the callbacks the player service sends when play state, media or
 * platform changes. Each button handler first sets the button's look (Hover if the pointer is
 * still over it, Normal otherwise). Then, if the guard flags allow it (above all
 * bCanDoMouseUpFunction, which is set on mouse-down), it calls IRemotingClient to play, pause or
 * skip and updates album selection and text. The album methods work on xMusicAlbum and
 * xAlbumSettingArray by the same index: they set target coordinates, start opacity animations, and
 * record the last direction in bAlbumIsFadIn. MediaChangeFunction and PlayerChangeFunction return
 * at once until bInitReady is set. Nearly every method swallows all exceptions, so a failure
 * partway through leaves state exactly as far as it got.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using AlbumControlLibrary;


using MusicSelectBarControl;
using Microsoft.Win32;
using System.Windows.Media.Effects;
using MTGesture;

namespace MusicGadget
{
    /// <summary>
    /// MusicControl.xaml 的互動邏輯
    /// </summary>
    public partial class MusicControl : UserControl
    {
        
        #region Functions

        /// <summary>
        /// 播放鈕按下去功能
        /// </summary>
        private void btn_Play_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any exception ends the handler silently, including an InvalidCastException if sender
            // is not a Canvas.
            try
            {
                // Releasing the button while the pointer is still on it leaves it in Hover.
                // Releasing after dragging off it returns it to Normal.
                if (((Canvas)sender).IsMouseOver)
                {
                    BtnPlay("Hover");
                }
                else
                {
                    BtnPlay("Normal");
                }

                // Playback is driven only when not everything failed, a mouse-down on the album
                // art has enabled mouse-up work, and the album array exists.
                if (!bIsAllFailed && bCanDoMouseUpFunction && xMusicAlbum != null)
                {


                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        // The current list name is fetched again from the remoting client for
                        // every slot and compared with that slot's album text.
                        string sCurrentList = IRemotingClient.sCurrentListName();
                        
                        // Either branch under a list-name match returns, so later slots and the
                        // duration check below are never reached once a slot matches.
                        if (xMusicAlbum[i] != null && sCurrentList == xMusicAlbum[i].AlbumInfo.AlbumText)//表示現在播放歌單跟此專輯歌單相同
                        {
                            if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)//表示此專輯存在
                            {

                                // The previous selection is cleared before this slot is marked, so
                                // the matched album becomes the selected one.
                                CleanAlbumSelect();
                                
                                xMusicAlbum[i].IsSelected = true;
                                
                                bIsPlaybyBtnorHitCD = true;
                                
                                // PlayBtnFunction toggles between Play and Pause from the current
                                // state. PlayStateAgentChanged(false) then reports the change to
                                // the agent.
                                PlayBtnFunction();
                                
                                IRemotingClient.PlayStateAgentChanged(false);
                                
                                return;
                            }
                            else
                            {
                                // A slot whose text matches but whose AlbumID is not 1 stops the
                                // search without playing anything.
                                return;
                            }                            
                        }
                        else if (iNowPlayer == (int)PlayerSelected.WMP && !bIsPlayingDropOneSong && IRemotingClient.sGetCurrentGUID() == xMusicAlbum[i].AlbumInfo.AlbumGUID && xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                        {
                            // Under WMP, and only when no single dropped song is playing, the slot
                            // is matched by the current GUID instead of the list name. It then
                            // follows the same select-and-toggle sequence.
                            CleanAlbumSelect();
                            xMusicAlbum[i].IsSelected = true;
                            bIsPlaybyBtnorHitCD = true;
                            PlayBtnFunction();
                            IRemotingClient.PlayStateAgentChanged(false);
                            return;
                        }
                    }

                    // No slot matched. A non-positive media duration (for example 0 when nothing
                    // is loaded) or a deleted current album switches the gadget to the disc image
                    // and a paused look instead of toggling.
                    if (IRemotingClient.dCurrentMediaDuration() <= 0 || bCurrentAlbumHadBeenDeleted)//表示現在播放狀態不能播放專輯(此專輯歌曲已被刪除)
                    {
                        ChangeAlbumArtImage("cdrom.png");//將預設專輯照片換成光片專輯
			            // The cannot-be-played flag is kept locally and also pushed to the
			            // remoting client on the next call, so both sides agree.
			            bIsAlbumCannotBePlayed = true;

                        IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);

                        // Stops the timer that scrolls the song title.
                        tmrSongText.Stop();//停止按下播放鈕而產生的歌名移動


                        // The title is cleared at once. The queued Background-priority call clears
                        // the text box again after pending UI work has run.
                        songName.Text = "";
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                        UpdatePlayButton("Paused");
                    }
                    else
                    {

                        // A playable media item with no matching album is simply toggled and
                        // reported.
                        PlayBtnFunction();

                        IRemotingClient.PlayStateAgentChanged(false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Only restores the time handle's look; the drag itself ends in canvasTimeHander_MouseUp.
        /// </summary>
        private void TimeHander_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((Canvas)sender).IsMouseOver)
                {
                    BtnTimeHander("Hover");
                }
                else
                {
                    BtnTimeHander("Normal");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 音量調整按鈕放開
        /// </summary>
        private void canvasBtn_Vol_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The volume button always returns to Normal on release, whatever the pointer
            // position, undoing the Press look set on mouse-down.
            BtnVol("Normal");
        }
        //切換Song Next的dispatcher使用
        private void dispatcherAlowChangeTimer_Tick(object sender, EventArgs e)
        { 
            try
            {
                // One-shot use of the timer: stopping it inside its own Tick and setting
                // bAllowChange re-enables the Next button one interval after btn_Next_MouseUp
                // started it.
                dispatcherAlowChangeTimer.Stop();
                this.bAllowChange = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        ///		按 下 一 首 的 功 能                    
        /// </summary>        
        private void btn_Next_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Debounce: bAllowChange is cleared immediately, so a second click before the
                // timer ticks is ignored.
                if (bAllowChange)
                {
                    bAllowChange = false;                    
                     
                    if (((Canvas)sender).IsMouseOver)
                    {
                        BtnNext("Hover");//btn_Next_Hover;  
                    }
                    else
                    {
                        BtnNext("Normal");//btn_Next_Normal;  
                    }

                    // The state is read before Next is called, so the branch below acts on the
                    // state of the track that was playing.
                    string sCurrentPlayState = IRemotingClient.sCurrentPlayState();
                    if (bCanDoMouseUpFunction && !bCurrentAlbumHadBeenDeleted)
                    {
                        HiddenBtnTimeStart();

                        IRemotingClient.Next();//播下一首 

                        // dCDStart is reset so the new track starts from zero.
                        dCDStart = 0;
                        // After Next in a non-playing state, the art, the name and the text box
                        // are refreshed from the remoting client so they show the new track before
                        // Pause is sent.
                        if(sCurrentPlayState != "Playing")
                        {
                            //按下Next/Prev的時候，讓Toolbar的資訊即時更新
                            //FireFox因為player state 換cover image 的functino清掉了 是因為status還是playing 的關係
                            //所以為了讓右下的資訊換到新的cover image，讓status先pause，在透過後來
                            //呼叫的playagent lib的playstatecchanged 重新播放

                            ChangeAlbumArtImage(IRemotingClient.sCurrentMediaAlbumArtURL());//換Albumimage

                            ChangeName(IRemotingClient.sCurrentMediaInfo());//呼叫來換裡面的文字
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), IRemotingClient.sCurrentMediaInfo());

                            IRemotingClient.Pause();
                        }
                        else//因為playAgent會判斷有無狀態改變來改變它回報給UF的playstate,新的track要回報到UF需要pause,所以舊狀態是playing的程式，改變playing回報，oldstatus(playing)==newstatus(playing)則playagent不會回報到UF
                        {
                            // While playing, Play is sent right after Next.
                            IRemotingClient.Play();
                        }
                        
                    }           
                    
                    // The timer is restarted even when the flags blocked the skip, so bAllowChange
                    // always comes back after one interval.
                    dispatcherAlowChangeTimer.Start();        
                }
            }
            catch (Exception)
            {
                // Restarting the timer in the catch keeps an exception from leaving the Next
                // button disabled for good.
                dispatcherAlowChangeTimer.Start();
            }
        }
       

        /// <summary>
        /// 
        /// 按右不顯示，往右拉顯示的element按下去功能
        /// </summary>
        private void btn_Close_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((Canvas)sender).IsMouseOver)
                {
                    BtnClose("Hover");
                }
                else
                {
                    BtnClose("Normal");
                }
            
                
                // Acts only while the right panel is expanded; clicks while it is already small do
                // nothing beyond the look change.
                if (!bIsSmall && bCanDoMouseUpFunction) //右邊面板是拉出狀態
                {
                    // If the albums are showing, the status becomes PlayerPlaying, the timer
                    // starts, and the albums fade back to the bottom centre before the panel
                    // shrinks.
                    if (bAlbumIsFadIn) //專輯是出現狀態 
                    {
                        iCurrentStatus = (int)AlbumipControlStatus.PlayerPlaying;
                        ResetAlbumPowerFactor();//作用
                        dispatcherTimer.Start(); //啟動 計時 做專輯fade 動作                    
                        AlbumFadeOut();
                    }
                    // bIsSmall is set before SetSmall so the select bar receives the new value.
                    // sbMinimize_Completed later sets it again together with xPlayerState.
                    bIsSmall = true;//右方面板是收小的
                                               
                    selectBar.SetSmall(bIsSmall);//通知 SelectBar UC，右方面板是收小的
                    (this.FindResource("sbMinimize") as Storyboard).Begin(this, true);
                    selectBar.Hidden(); //隱藏 System Panel
                    DoScatteredModeEvent(false, false);
                }
                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 
        /// 使右方System面板出現/收起的狀態
        /// </summary>
        private void btnLunch_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Cast to UIElement rather than Canvas, so any element kind can raise this
                // handler.
                if (((UIElement)sender).IsMouseOver)
                {
                    BtnLunch("Hover");//btnLunch_Hover;
                }
                else
                {
                    BtnLunch("Normal");//btnLunch_Normal;
                }
                if (!bIsAllFailed && bCanDoMouseUpFunction)
                {
                    // Toggle: show the panel if it is hidden, hide it otherwise.
                    if (!selectBar.bIsVisible)//右面板隱藏中 
                    {
                        selectBar.Show();//右面板出現

                        // Showing the panel fades the albums in only when they are not already
                        // shown and the player is paused.
                        if (!bAlbumIsFadIn && iPlayerStatus == (int)AlbumipControlStatus.PlayerPause)
                        {
                            iCurrentStatus = (int)AlbumipControlStatus.PlayerPause;
                            ResetAlbumPowerFactor();
                            // On the first portal entry the status is reset but no fade starts.
                            if (!bIsFirstTimeInPortal)
                            {
                                dispatcherTimer.Start(); //做專輯fade 動作 
                                AlbumFadeIn();
                            }
                        }
                    }

                    else //若右面板不是隱藏中
                    {
                        selectBar.Hidden();//右面板隱藏
                    }
                    DoScatteredModeEvent(false, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 
        /// 往右拉時間位移element(縮小)按下去功能
        /// </summary>
        private void canvasTimeHander_MouseUp(object sender, MouseButtonEventArgs e)
        {

            // Ends a drag of the time handle and restores its look.
            bDragTime = false;
            BtnTimeHander("Normal");
        }



        /// <summary>
        /// 滑鼠移到時間位移element上
        /// </summary>
        private void Btn_Time_MouseEnter(object sender, MouseEventArgs e)
        {
            BtnTimeHander("Hover");
        }

        private void btn_Vol_MouseEnter(object sender, MouseEventArgs e)
        {
            BtnVol("Hover");
        }

        private void btn_Vol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Press look; canvasBtn_Vol_MouseUp returns it to Normal.
            BtnVol("Press");
        }

        private void myMusicGadget_MouseDown(object sender, MouseButtonEventArgs e)
        {
			// bIsUCfocus is set on any mouse-down inside the control and cleared when the mouse
			// leaves.
			bIsUCfocus = true;
        }

        private void myMusicGadget_MouseLeave(object sender, MouseEventArgs e)
        {
			bIsUCfocus = false;
        }

        private void myMusicGadget_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // On mouse-up, focus is kept only if the pointer is still over the control.
            if (this.IsMouseOver)
            {
				bIsUCfocus = true;
                return;
            }
			bIsUCfocus = false;
        }
        /// <summary>
        ///音樂專輯 移動
        /// </summary>
        private void imgAlbumArt_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag starts only after the button has been held more than 300 ms. A move at
                // 250 ms does nothing, while one at 320 ms captures the mouse (outside portal
                // mode) and sets bCanMove.
                if (bMouseDown)//OnMouseLeftButtonDown設定為true
                {
                    if (!bCanMove)//這邊被設為false
                    {
                        double Delay = DateTime.Now.Subtract(MouseDownTime).TotalMilliseconds;//滑鼠按下後過了多久
                        if (Delay > 300)//如果過了300毫秒了
                        {
                            if (!bPortalMode)
                            {
                                (sender as UIElement).CaptureMouse();
                            }

                            bCanMove = true;
                        }
                    }
                    if (bCanMove)
                    {
                        // Starting a drag hides the side panel.
                        if (selectBar.bIsVisible)//則右方面板是出現狀態
                        {
                            selectBar.Hidden(); //隱藏
                        }
                        //目前的滑鼠位置
                        Point pMousepoint = Mouse.GetPosition(this.Parent as Window);
                        //左滑鼠位置 - 專輯左位置
                        double dOffsetX = pMousepoint.X - pMouseInitialPoint.X;
                        //右滑鼠位置 - 專輯右位置
                        double dOffsetY = pMousepoint.Y - pMouseInitialPoint.Y;
                        //判斷專輯可否移動
                        if (dOffsetX < 150 * dCalculatedScaleFactorX && dOffsetY < 150 * dCalculatedScaleFactorY)
                        {
                            // bReallyCanMove latches true once both signed offsets are below 150
                            // times the scale factors, so any move up or to the left also passes.
                            if (!bReallyCanMove)
                            {
                                bReallyCanMove = true;
                            }
                        }
                        // The new position is the starting Canvas position plus the pointer
                        // offset. For example, pressing at (100,100) with the control at (20,30)
                        // and moving to (140,90) gives offsets 40 and -10, so Left 60 and Top 20.
                        // Portal mode skips this.
                        if (!bPortalMode)
                        {
                            this.SetValue(Canvas.LeftProperty, pObjectInitialPoint.X + dOffsetX);
                            this.SetValue(Canvas.TopProperty, pObjectInitialPoint.Y + dOffsetY);
                        }
                        // bHasOffSet records any nonzero movement during this press; mouse-down
                        // resets it.
                        if (dOffsetX != 0 || dOffsetY != 0)
                        {
                            bHasOffSet = true;
                        }
                    }
                }

            }
            catch (Exception)
            {
            }

        }


        /// <summary>
        /// 判斷不同解析度
        /// 抓Controller在不同解析度的初始位置
        /// </summary>
        private Point WindowsSize
        {
            get
            {
                // X holds the primary screen width and Y its height, both in WPF
                // device-independent units.
                Point ScreenImfo = new Point(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
                return ScreenImfo; //點x=寬度
                //點y=高度
            }
        }

        /// <summary>
        /// 計算MusicAlbum陣列 Z Index最大值
        /// </summary>
        /// <returns>return MusicAlbum陣列 Z Index最大值</returns>
        private int MaxMusicAlbumzIndex()
        {
            // The maximum starts at 0, so the result is never negative. If every slot is at -1
            // after hiding, it returns 0. A null array throws, is caught, and also returns 0.
            int iMaxzIndex = 0;
            try
            {
                int tmpzindex;
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                    tmpzindex = Panel.GetZIndex(xMusicAlbum[i]);
                    if (tmpzindex > iMaxzIndex)
                    {
                        iMaxzIndex = tmpzindex;
                    }
                }
            }
            catch (Exception)
            {
            }
            return iMaxzIndex;
        }

        /// <summary>
        /// 專輯的Fade In的功能
        /// </summary>
        private void AlbumFadeIn()
        {
            try
            {
                // Albums fade in only when drops are allowed and the right panel is expanded. The
                // z-index step places myMusic one above the highest album.
                if (this.AllowDrop && !bIsSmall)
                {
                    //找專輯陣列最大的 Z Index + 1， 將myMusic的專輯移到最前面
                    Panel.SetZIndex(myMusic, MaxMusicAlbumzIndex() + 1);


                    // The flag is set before the loop, so it stays true even if a later slot
                    // throws.
                    bAlbumIsFadIn = true;
                    if (!bIsPlaylistAlbumSet)
                    {
                        bIsPlaylistAlbumSet = true;
                    }
                    // The GUID is fetched only when no single dropped song is playing. Otherwise
                    // it stays empty and no WMP slot is matched by GUID below.
                    string sCurrentGUID = "";
                    if (!bIsPlayingDropOneSong)
                    {
                        sCurrentGUID = IRemotingClient.sGetCurrentGUID();
                    }
                    //fade in
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        //先判斷是不是itunes，是則區分目前選單是顯示current list，還是spotlight
                        if (iNowPlayer == (int)PlayerSelected.iTunes)//itunes
                        {
                            //如果播放的歌單跟專輯一樣，目前選單就只會顯示這個專輯
                            if (IRemotingClient.sCurrentListName() == xMusicAlbum[i].AlbumInfo.AlbumText)
                            {
                                // Under iTunes, the slot whose text equals the playing list name
                                // is selected, and its GUID is stored locally and on the remoting
                                // client; every other slot is deselected.
                                CleanAlbumSelect();
                                xMusicAlbum[i].IsSelected = true;
                                xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                            }
                            //不是的話就會顯示spotlight專輯
                            else
                            {
                                xMusicAlbum[i].IsSelected = false;
                            }
                        }
                        //media player跟itunes一樣,不一樣的話顯示spotlight專輯
                        else if (iNowPlayer == (int)PlayerSelected.WMP)
                        {
                            
                            //當播放的歌曲 (iNowPlay == 0 && !bIsPlayingDropOneSong)且guid一樣的時候
                            //或者播放的歌一定要先讓所存放的全部隱藏，再顯示該專輯
                            if (!bIsPlayingDropOneSong && sCurrentGUID == xMusicAlbum[i].AlbumInfo.AlbumGUID)
                            {
                                // Under WMP, the same selection is made by GUID instead of list
                                // name.
                                CleanAlbumSelect();
                                xMusicAlbum[i].IsSelected = true;
                                xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                            }
                            else
                            {
                                xMusicAlbum[i].IsSelected = false;
                            }
                        }

                        //只fade in目前的專輯
                        if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                        {
                            //InText欄位為null的話表示playlist album無專輯
                            if (xMusicAlbum[i].AlbumInfo.AlbumText != null)
                            {
                                // A visible slot still parked at (CD.Width, CD.Height minus three
                                // quarters of its height) is first moved to the bottom centre. For
                                // example, a control width of 300 and an album of 100 by 100 give
                                // Left 100 and Top Height minus 75.
                                xMusicAlbum[i].Visibility = Visibility.Visible;
                                if (Canvas.GetLeft(xMusicAlbum[i]) == CD.Width && Canvas.GetTop(xMusicAlbum[i]) == CD.Height - xMusicAlbum[i].Height * 3 / 4)
                                {
                                    Canvas.SetLeft(xMusicAlbum[i], this.Width / 2 - (xMusicAlbum[i].Width) / 2);
                                    Canvas.SetTop(xMusicAlbum[i], this.Height - xMusicAlbum[i].Height * 3 / 4);
                                }
                                // The target becomes the slot's stored out coordinates.
                                // AlbumFadeOut and HiddenAllAlbum set the bottom-centre target
                                // instead.
                                xAlbumSettingArray[i].targetX = xAlbumSettingArray[i].outX;
                                xAlbumSettingArray[i].targetY = xAlbumSettingArray[i].outY;
                                xMusicAlbum[i].FadeInAnimation();
                            }
                            else//playlist album沒有album
                            {
                                // Slots with no album text get the out target but are neither
                                // shown nor animated.
                                xAlbumSettingArray[i].targetX = xAlbumSettingArray[i].outX;
                                xAlbumSettingArray[i].targetY = xAlbumSettingArray[i].outY;
                            }
                        }

                        //目前的專輯有被拖出來顯示出，就要將它隱藏起來(未拖出來專輯在中間位置,最上面那個專輯是當前的專輯用拖放做顯示)
                        if (xMusicAlbum[i].AlbumInfo.AlbumID == 1 && !(Canvas.GetLeft(xMusicAlbum[i]) > -3000) && !(Canvas.GetTop(xMusicAlbum[i]) > -3000))
                        {
                            // An AlbumID 1 slot whose Left and Top are both at or below -3000 is
                            // hidden again after the fade-in above. An unset Left or Top is NaN,
                            // which also fails the greater-than test and hides the slot.
                            xMusicAlbum[i].Visibility = Visibility.Hidden;
 
                        }
                    }
                    DoScatteredModeEvent(false, false);
                }
            }
            catch
            {
            }
        }

             


        
        /// <summary>
        /// 清除所有專輯資訊
        /// </summary>
        private void AlbumClean()
        {
            try
            {
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                   
                    //InText欄位給予null字串表示清除librayr內存的專輯資訊
                    xMusicAlbum[i].SetAlbumInfo(MusicAlbumType.Normal, null, null, 0, 0, 0, 0, 0, null, null);
                    // Each slot is cleared with null text and zero IDs and deselected, using the
                    // overload without the portal-mode argument.
                    xMusicAlbum[i].IsSelected = false;
                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// 隱藏所有專輯
        /// </summary>
        private void AlbumFadeOut()
        {

            try
            {
                // AllowDrop chooses between an animated fade to the bottom centre and an immediate
                // hide with no animation.
                if (this.AllowDrop)
                {
                    //找專輯陣列最大的 Z Index + 1， 將myMusic的專輯移到最前面
                    Panel.SetZIndex(myMusic, MaxMusicAlbumzIndex() + 1);
                    bAlbumIsFadIn = false;
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                        {
                            if (xMusicAlbum[i].AlbumInfo.AlbumText != null)
                            {
                                // The target is the bottom centre: half the control width minus
                                // half the album width, and the control height minus three
                                // quarters of the album height.
                                xAlbumSettingArray[i].targetX = this.Width / 2 - xMusicAlbum[i].Width / 2;
                                xAlbumSettingArray[i].targetY = this.Height - xMusicAlbum[i].Height * 3 / 4;
                                xMusicAlbum[i].FadeOutAnimation();
                            }
                            else
                            {
                                xAlbumSettingArray[i].targetX = this.Width / 2 - xMusicAlbum[i].Width / 2;
                                xAlbumSettingArray[i].targetY = this.Height - xMusicAlbum[i].Height * 3 / 4;
                            }
                        }
                    }
                    bAlbumIsFadIn = false;
                    DoScatteredModeEvent(false, false);
                }
                else
                {
                    // Without drops, AlbumID 1 slots are hidden at once and every slot is pushed
                    // to z-index -1 behind the rest. bAlbumIsFadIn is left unchanged here.
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                        {
                            xMusicAlbum[i].Visibility = Visibility.Hidden;
                        }
                        Panel.SetZIndex(xMusicAlbum[i], -1);
                    }
                }
            }
            catch
            {
            }

        }


        //專輯當不存在於專輯陣列(itunes切回mediaplayer顯示)，改不給它顯示
        private void HiddenNotInSideAlbumsForItunesChangeToWMP()
        {
            try
            {
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                    // Hides every non-null slot with a nonzero AlbumID, not only those with ID 1,
                    // and calls DoEvents after each one.
                    if (xMusicAlbum[i] != null && xMusicAlbum[i].AlbumInfo.AlbumID != 0)
                    {
                        xMusicAlbum[i].Visibility = Visibility.Hidden;
                        Panel.SetZIndex(xMusicAlbum[i], -1);
                        DoEvents();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 隱藏所有專輯
        /// </summary>
        private void HiddenAllAlbum()
        {

            try
            {
                //找專輯陣列最大的 Z Index + 1， 將myMusic的專輯移到最前面
                Panel.SetZIndex(myMusic, MaxMusicAlbumzIndex() + 1);
                bAlbumIsFadIn = false;
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                    // Same targets and fade as AlbumFadeOut, but with no AllowDrop check. Setting
                    // Visibility Hidden right after starting the fade makes the album disappear at
                    // once instead of after the one-second fade.
                    if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                    {
                        if (xMusicAlbum[i].AlbumInfo.AlbumText != null)
                        {
                            xAlbumSettingArray[i].targetX = this.Width / 2 - xMusicAlbum[i].Width / 2;
                            xAlbumSettingArray[i].targetY = this.Height - xMusicAlbum[i].Height * 3 / 4;
                            xMusicAlbum[i].FadeOutAnimation();
                            xMusicAlbum[i].Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            xAlbumSettingArray[i].targetX = this.Width / 2 - xMusicAlbum[i].Width / 2;
                            xAlbumSettingArray[i].targetY = this.Height - xMusicAlbum[i].Height * 3 / 4;
                        }
                    }
                }
                bAlbumIsFadIn = false;
                DoScatteredModeEvent(false, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// MouseUP事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgAlbumArt_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //記錄專輯移動距離(放開滑鼠座標位置 - 按下滑鼠座標位置)
                dTapIntervalX = Math.Abs((e.GetPosition((IInputElement)sender)).X - dTapOriginX);
                dTapIntervalY = Math.Abs((e.GetPosition((IInputElement)sender)).Y - dTapOriginY);
                if (dTapIntervalX < 1 && dTapIntervalY < 1 && bCanDoMouseUpFunction && !bCanMove)
                {
                    Tap_Operation();
                }

                // Drag flags are reset so the next press starts fresh.
                bMouseDown = false;//鬆開滑鼠
                bCanMove = false;//不能再移動
                // Capture is released only when it was taken, which happens only outside portal
                // mode.
                if ((sender as UIElement).IsMouseCaptured && !bPortalMode)
                {
                    (sender as UIElement).ReleaseMouseCapture();//鬆開滑鼠捕獲
                }
            }
            catch (Exception)
            {
            }
        }


        private void CheckPlayLocation()
        {
           
        }

        /// <summary>
        /// 播放鈕的功能
        /// </summary>
        private void PlayBtnFunction()
        {
            try
            {
                // Playing pauses. Paused plays and clears the deleted flag. Any other state plays,
                // and if the state does not become Playing, it returns without updating the UI and
                // leaves the deleted flag as it was.
                switch (IRemotingClient.sCurrentPlayState())
                {
                    case "Playing":
                        IRemotingClient.Pause();
                        break;
                    case "Paused":
                        IRemotingClient.Play();
                        bCurrentAlbumHadBeenDeleted = false;
                        break;
                    default:
                        {
                            IRemotingClient.Play();
                            if (IRemotingClient.sCurrentPlayState() != "Playing")
                            {
                                return;
                            }
                            bCurrentAlbumHadBeenDeleted = false;
                        }
                        break;
                }
                // The state is read again after the call, so the UI reflects what the player
                // actually reports.
                PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// 移動專輯的事件
        /// </summary>
        private void imgAlbumArt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            try
            {
                //紀錄按下滑鼠位置
                dTapOriginX = (e.GetPosition((IInputElement)sender)).X;//double
                dTapOriginY = (e.GetPosition((IInputElement)sender)).Y;
               
                bHasOffSet = false;
                bReallyCanMove = false;
                //當播放按鈕可見時且bcanalbumfadein為false時則專輯會fade in
                if (btn_Play.Visibility == Visibility.Visible)
                {
                    // bCanAlbumFadeIn is only ever set true in this handler.
                    bCanAlbumFadeIn = true;
                }
                //設定該Controller為始終位於前端
                //Z-Index屬性用來設置控件的三維Z軸中的順序
                //具有較大 Z-Index屬性值的元素，出現在具有較小Z-Index屬性值的元素前面
                bMouseDown = true;//滑鼠按下去的狀態
                MouseDownTime = DateTime.Now; //記錄滑鼠按下的時間
                //以按下的時間產生遞增的Z-index
                int now = (int)((DateTime.Now.Ticks >> 10) & 0x7FFFFFFFL);
                // Ticks shifted right by 10 count steps of 1024 ticks (about 0.1 ms). The 31-bit
                // mask keeps the int non-negative, so a later press normally gets a larger z-index
                // and brings this control to the front.
                Panel.SetZIndex(this, now);//設定Z-index

                //抓目前滑鼠的位置(getcursorposition作用相同)
                pMouseInitialPoint = Mouse.GetPosition(this.Parent as Window);
                // The Canvas position at press time is the base that imgAlbumArt_MouseMove adds
                // the drag offsets to.
                pObjectInitialPoint.X = (double)this.GetValue(Canvas.LeftProperty);//抓左方座標位置
                pObjectInitialPoint.Y = (double)this.GetValue(Canvas.TopProperty);//抓top方座標位置
               
                // Enables the work in the button and album-art mouse-up handlers, which all check
                // this flag.
                bCanDoMouseUpFunction = true;
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// Replaces RenderTransform with a new group holding only a ScaleTransform that copies the
		/// first child's scale, centred on the control. Other transforms in the old group are
		/// dropped. If the first child is not a ScaleTransform, the exception is swallowed and
		/// nothing changes.
		/// </summary>
		private void GetCurrentScaleTransformValue()
        {
            try
            {
                TransformGroup tg = new TransformGroup();
                tg.Children.Add(new ScaleTransform(((this.RenderTransform as TransformGroup).Children[0] as ScaleTransform).ScaleX, ((this.RenderTransform as TransformGroup).Children[0] as ScaleTransform).ScaleY));
                this.RenderTransform = tg;
                this.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
            }
                catch (Exception)
            {
            }            

        }
        /// <summary>
        /// Window 最大化的動畫run完後要執行的
        /// </summary>
        private void sbMaximum_Completed(object sender, EventArgs e)
        {

            try
            {
                //正常模式
                xPlayerState = PlayerState.Normal;
                (this.FindResource("sbMaximum") as Storyboard).Stop(this);
                // After the maximise animation, the panel is marked expanded and the select bar is
                // told. HiddenBtnTimeStart follows.
                bIsSmall = false;//右方面板是拉出
                selectBar.SetSmall(bIsSmall);
                dScaleFactor = dScaleFactor;//設定縮放值       
                HiddenBtnTimeStart(); 
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// COMPLETE MINIMIZE方法
        /// </summary>
        private void sbMinimize_Completed(object sender, EventArgs e)
        {
            try
            {
                // Minimise completion records SmallMode. bIsSmall was already set in
                // btn_Close_MouseUp and is set again here.
                xPlayerState = PlayerState.SmallMode;
                bIsSmall = true;//右方面板是收
                selectBar.SetSmall(bIsSmall);
                dScaleFactor = dScaleFactor;
                
            }
            catch (Exception)
            {
            }            
        }
        /// <summary>
        /// 當 Button 隱藏的動畫跑完後，判斷目前狀態並執行出現或隱藏的功能，原因時"隱藏"的動畫設定時間較長(2秒)
        /// </summary>
        private void sbBtnHidden_Completed(object sender, EventArgs e)
        {
            try
            {
                // The mode is fixed to HiddenBtnMode, so this completion always hides the buttons,
                // whatever the player state.
                xButtonState = ButtonState.HiddenBtnMode;
                (this.FindResource("sbBtnHidden") as Storyboard).Stop(this);
                HiddenOrShowBtnFunction(xButtonState, xPlayerState);
            }
            catch (Exception)
            {
            }            
        }

        /// <summary>
        /// 按鈕功能
        /// </summary>     
        private void HiddenOrShowBtnFunction(ButtonState inButtonState,PlayerState inPlayerState)
        {
            try
            {
                // Hidden mode hides all seven elements. Show mode acts only in the Normal player
                // state, so Show in SmallMode changes nothing.
                if (inButtonState == ButtonState.HiddenBtnMode)//開始時，所有按鈕不見
                {
                    btn_Play.Visibility = Visibility.Hidden;
                    btn_Next.Visibility = Visibility.Hidden;
                    btn_Prev.Visibility = Visibility.Hidden;
                    btn_Lunch.Visibility = Visibility.Hidden;
                    btn_Close.Visibility = Visibility.Hidden;
                    canvasTime.Visibility = Visibility.Hidden;
                    canvasVolumeProgress.Visibility = Visibility.Hidden;
                }
                //當按鈕出現及目前 playerState: Normal Mode
                else if (inButtonState == ButtonState.ShowBtnMode && inPlayerState == PlayerState.Normal)
                {
                    btn_Play.Visibility = Visibility.Visible;
                    btn_Next.Visibility = Visibility.Visible;
                    btn_Prev.Visibility = Visibility.Visible;
                    btn_Lunch.Visibility = Visibility.Visible;
                    if (!bPortalMode)
                    {
                        // The close button stays hidden in portal mode.
                        btn_Close.Visibility = Visibility.Visible;
                    }
                    canvasTime.Visibility = Visibility.Visible;
                    canvasVolumeProgress.Visibility = Visibility.Visible;

                }


            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 設定右方面板顯示的播放清單
        /// </summary>
        private void SetPlaylistAlbum()
        {
            try
            {
                //清除目前播放清單專輯
                lPlayLists.Clear();
                //抓取iSerrvise的PlayLists來源顯示
                lPlayLists = IRemotingClient.GetPlayLists(true);
                //要設定的專輯數量
                int iSetAlbumCount = lPlayLists.Count;
                // The number of slots filled is the smaller of the playlist count and the array
                // length. For example, 20 playlists and 12 slots fill 12.
                if (iSetAlbumCount > xMusicAlbum.Length)
                {
                   iSetAlbumCount = xMusicAlbum.Length;
                }
                for (int i = 0; i < iSetAlbumCount; i++)
                {
                    //album類型為1則為預設專輯
                    //store專輯類型
                    MusicAlbumType AlbumType = lPlayLists[i].AlbumType;
                    //專輯URLi
                    System.Uri AlbumUri = lPlayLists[i].AlbumUri;
                    //無專輯圖或為預設專輯，則以光碟專輯顯示
                    if (AlbumUri == null || AlbumType == MusicAlbumType.Normal)
                    {
                        // A missing art URI or a Normal-type album falls back to the disc image.
                        AlbumUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                    }
                    // WMP passes zeros for the four track IDs, while iTunes passes its source,
                    // playlist, track and database IDs. For any other platform value the slot's
                    // info is left unchanged, but its position is still reset below.
                    if (preMenuItemName == (int)PlayerSelected.WMP)//MediaPlayer
                    {
                        xMusicAlbum[i].SetAlbumInfo(AlbumType, AlbumUri, lPlayLists[i].AlbumName, lPlayLists[i].AlbumId, 0, 0, 0, 0, this, lPlayLists[i].AlbumGUID,bPortalMode);
                    }
                    else if (preMenuItemName == (int)PlayerSelected.iTunes)//iTunes
                    {
                        xMusicAlbum[i].SetAlbumInfo(AlbumType, AlbumUri, lPlayLists[i].AlbumName, lPlayLists[i].AlbumId, lPlayLists[i].sourceID, lPlayLists[i].playlistID, lPlayLists[i].trackID, lPlayLists[i].trackdatabaseID, this, lPlayLists[i].AlbumGUID,bPortalMode);
                    }
                    // Every filled slot goes back to its origin position.
                    Canvas.SetLeft(xMusicAlbum[i], xAlbumSettingArray[i].originX);
                    Canvas.SetTop(xMusicAlbum[i], xAlbumSettingArray[i].originY);
                }

                for (int i = iSetAlbumCount; i < xMusicAlbum.Length; i++)
                {
                    // Slots beyond the playlist count are cleared.
                    xMusicAlbum[i].SetAlbumInfo(MusicAlbumType.Normal, null, null, 0, 0, 0, 0, 0, null, null,bPortalMode);
                }
            }
            catch (Exception)
            {
            }

        }

        

        /// <summary>
        /// 隱藏Album的Fade out動畫
        /// </summary>
        public void FadeOutAnimation()
        {
            try
            {
                // bIsVisible changes as the fade starts, not when it ends. From = 1 makes the
                // opacity jump to full first; the element stays Visible and only its opacity goes
                // to 0 over one second.
                bIsVisible = false;
              
                 DoubleAnimation da = new DoubleAnimation { From = 1, To = 0, Duration = new Duration(new TimeSpan(0, 0, 1)) };
                 this.BeginAnimation(Canvas.OpacityProperty, da);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 顯示Album的Fade in動畫
        /// </summary>
        public void FadeInAnimation()
        {
            try
            {
                // Mirror of the fade-out: the flag flips at once and opacity goes from 0 to 1 over
                // one second.
                bIsVisible = true;
                
                DoubleAnimation da = new DoubleAnimation { From = 0, To = 1, Duration = new Duration(new TimeSpan(0, 0, 1)) };
                this.BeginAnimation(Canvas.OpacityProperty, da);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// UIService播放狀態改變Delegate Callback
        /// </summary>
        private void UpdataeUI(string msg)
        {
            try
            {
                // The button image follows every message. Only Playing and Paused also change the
                // CD flags.
                UpdatePlayButton(msg);

                switch (msg)
                {
                    case "Playing":
                        {
                            bCDStart = true;
                            bCDEnd = false;
                            // Playing refreshes the album art from the current media.
                            ChangeAlbumArtImage(IRemotingClient.sCurrentMediaAlbumArtURL());
                            break;
                        }
                    case "Paused":
                        {
                            bCDEnd = true;
                            bCDStart = false;
                            break;
                        }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 依iService回報來判斷URL資訊、Artist、Albumn資訊
        /// </summary>
        /// <param name="Info"></param>
        private void MediaChangeFunction(string Info,bool bGetDropOneSong)
        {
            try
            {
                //沒有前置完成的話直接跳出
                if (!bInitReady)
                {
                    return;
                }

                // sTmpInfo and sLastTimeInfo both follow Info. The first resets the CD position on
                // a change, and the second skips ChangeName when the title is the same as last
                // time.
                if (sTmpInfo != Info)
                {
                    dCDStart = 0;
                    sTmpInfo = Info;
                }
                //Title經過回報後是一樣的話就不更新
                if (!(sLastTimeInfo == Info))
                {
                    ChangeName(Info);

                    sLastTimeInfo = Info;

                }

				// The play state is synced on every call, even when the info did not change.
				PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
				//檢查專輯GUID是否存在
				string sCurrentGUID = "";
                if (!bIsPlayingDropOneSong)
                {
                    sCurrentGUID = IRemotingClient.sGetCurrentGUID();
                }

                // The first slot whose GUID matches is selected and its GUID stored, but bFound
                // becomes true only if that slot's AlbumID is 1.
                bool bFound = false;
                //不管是fading或fade out都先全部清掉，之後顯示需要顯示的
                CleanAlbumSelect();
                //檢查所存的專輯中是否存在guid
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                    //尋找吻合，且不是播放單曲的專輯
                    if (!bIsPlayingDropOneSong && xMusicAlbum[i].AlbumInfo.AlbumGUID == sCurrentGUID)
                    {
						xMusicAlbum[i].IsSelected = true;
                        xCurrentGUID = sCurrentGUID;
                        IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                        if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                        {
                            bFound = true;
                            iCurrentPlayAlbumID = xMusicAlbum[i].AlbumInfo.AlbumID;
                        }

                        break;
                    }
                }


                //查詢不到則資料給library觸發buildAlbum
                if (preMenuItemName == (int)PlayerSelected.iTunes && !bFound && IRemotingClient.sCurrentPlayState() == "Playing")
                {
                    // For an unfound playing iTunes track, a new album is registered while the
                    // count plus one is at most 15. At 14 this block runs and the next one does
                    // not. At exactly 15 only the next one runs; above 15 neither runs.
                    if (iNumAlbumOutside + 1 <= 15)
                    {
                        // A null or empty GUID registers nothing.
                        if (sCurrentGUID != null && sCurrentGUID != "")
                        {
                            IRemotingClient.AlbumDragOutAgentChanged(sCurrentGUID);
                            xCurrentGUID = sCurrentGUID;
                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                            BeginSaveAlbumInfoThread();
                        }
                    }
                    if (iNumAlbumOutside == 15)//超過15則改為play一次
                    {
                        if (IRemotingClient != null)
                        {
                            // At the limit, play is sent again if the last found album had ID 1 or
                            // a single dropped song is playing; otherwise it pauses. Resetting the
                            // ID to -1 makes the next call pause unless bGetDropOneSong is true.
                            if (iCurrentPlayAlbumID == 1 || bGetDropOneSong)
                            {
                                tmrSongText.Stop();
                                IRemotingClient.Play();
                                tmrSongText.Start();
                                iCurrentPlayAlbumID = -1;
                            }
                            else
                            {
                                IRemotingClient.Pause();
                            }
                        }
                    }
                }

                //iTunes播放中，讓最小化視窗出來
                if (iNowPlayer == (int)PlayerSelected.iTunes && IRemotingClient.sCurrentPlayState() == "Playing")
                {
                    // While iTunes is playing, the select bar shows its minimised iTunes window.
                    selectBar.ShowiTunesWindowMin();
                }
            }
            catch (Exception)
            {
            }
        }

        //公用方法：回傳目前使用平台
        private string sCheckPlayer(int Player)
        {
            // 0 maps to "Media_Player"; every other value maps to "ITunes".
            if (Player == 0)
            {
                return "Media_Player";
            }
            return "ITunes";
        }

        //公用方法：刪除Controller內所有專輯
        private void RemoveAllAlbum()
        {
            try
            {
                // Until the array is assigned again, methods that loop over xMusicAlbum throw and
                // end silently in their catch blocks. PlayerChangeFunction calls ReadAlbumInfo
                // right after this.
                xMusicAlbum = null;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 依iServices回報來判斷是itunes還是Media player
        /// 並改變btnchange的圖檔(統一由xml)、itunes右下播放資訊
        /// </summary>
        private void PlayerChangeFunction(int iPlayerSelectedInfo)
        {
            try
            {
                //沒有前置完成的話直接跳出
                if (!bInitReady)
                {
                    return;
                }

                // The flag is cleared on every call and set true again only when the platform
                // actually changes.
                bAgentCanReadLastTimePlayInfoXML = false;

                //如果與目前播放平台不一樣，則做轉換
                if (iPlayerSelectedInfo != iNowPlayer)
                {
                    //替換播放平台
                    bIsFirstTime = true;
                    // preMenuItemName and iNowPlayer both take the new platform: SetPlaylistAlbum
                    // reads the first, while the fade and button code read the second.
                    preMenuItemName = iPlayerSelectedInfo;
                    iNowPlayer = preMenuItemName;

                    bAgentCanReadLastTimePlayInfoXML = true;
                    dCDStart = 0;
                    bCDTimerStart = false;

                    // Order: reset tap state, drop the albums and the list, reload albums for the
                    // new platform, then switch the image pool, images, play state, volume and
                    // time display.
                    DoMouseTapFunction();
                    RemoveAllAlbum();//清除全部專輯
                    lAlbumList.Clear();//List cleared
                    ReadAlbumInfo(iPlayerSelectedInfo);//讀取專輯資訊
                    if (iNowPlayer == (int)PlayerSelected.WMP)//mediaplayer
                    {
                        xImagePool.xNowSelectPlayer = PlayerSelected.WMP;
                    }
                    else//iTunes
                    {
                        xImagePool.xNowSelectPlayer = PlayerSelected.iTunes;
                    }
                    //不管itunes還是mediaplayer都呼叫
                    ChangePlayerImageAndSongText();

                    PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());

                    IRemotingClient.SetWMPCurrentVolume(iVolume);


                    UpdateNowTimeProgress();
                }
                //如果與目前播放平台一樣，則回報目前狀態繼續
                else
                {
                    // Same platform: if it is not playing, the CD flags go to paused, a Paused
                    // state update is queued on the dispatcher, and the title scrolling stops.
                    bPlayerChangeEventUI = false;

                    if (IRemotingClient.sCurrentPlayState() != "Playing")
                    {
                        //無播放的話要將CD的start關掉pause
                        bCDStart = false;
                        bCDEnd = true;
                        DoMouseTapFunction();
                        this.Dispatcher.BeginInvoke(new PlayStateChangeDelegate(PlayStateChangeFunction), "Paused");
                        tmrSongText.Stop();
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        #endregion        
    }
}
