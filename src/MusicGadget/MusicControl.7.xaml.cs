using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Shapes;

using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Resources;
using System.Threading;
using System.Windows.Controls.Primitives;

//---script---
using MusicSelectBarControl;
using AlbumControlLibrary;
using System.Windows.Interop;

//---self library---
using MusicRemorting;
using MTMediaPlayer;
using ShareUtilityLib;
using System.Windows.Media.Animation;
using System.Diagnostics.Eventing;
using System.Windows.Threading;
using System.Xml.Serialization;


namespace MusicGadget
{
    public partial class MusicControl : UserControl, System.Windows.Markup.IComponentConnector
    {

        private void SetMusicAlbum(ListInfo inListInfo, MusicAlbum inMusicAlbum)
        {
            try
            {
                Uri inAlbumArtURI = inListInfo.AlbumArtUri;
                MusicAlbumType inMusicAlbumType = inListInfo.xGetMusicAlbumType;

                if (!File.Exists(inAlbumArtURI.OriginalString))
                {
                    inAlbumArtURI = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                }
                inMusicAlbum.SetAlbumInfo(
                    inMusicAlbumType,
                    inAlbumArtURI,
                    inMusicAlbum.AlbumInfo.AlbumText,
                    inMusicAlbum.AlbumInfo.AlbumID,
                    0,
                    0,
                    0,
                    0,
                    this,
                    inListInfo.GUID, 
                    bPortalMode);

                if (inMusicAlbum.AlbumInfo.AlbumID == 0)
                {
                    inMusicAlbum.LargeTextMode = true;
                    inMusicAlbum.bRotateEffectEnable = false;
                    inMusicAlbum.Height *= selectBar.SCALE_VALUE;
                    inMusicAlbum.Margin = selectBar.musicMarginValue;
                }
            }
            catch (Exception)
            {

            }
        }


        private void SetMusicAlbum(ListInfoItunes inListInfo, MusicAlbum inMusicAlbum)
        {
            try
            {
                Uri inAlbumArtURI = inListInfo.AlbumArtUri;
                MusicAlbumType inMusicAlbumType = inListInfo.xGetMusicAlbumType;

                if (!File.Exists(inAlbumArtURI.OriginalString))
                {
                    inAlbumArtURI = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                }
                inMusicAlbum.SetAlbumInfo(
                    inMusicAlbumType,
                    inAlbumArtURI,
                    inMusicAlbum.AlbumInfo.AlbumText,
                    inMusicAlbum.AlbumInfo.AlbumID,
                    inMusicAlbum.AlbumInfo.SourceID,
                    inMusicAlbum.AlbumInfo.PlaylistID,
                    inMusicAlbum.AlbumInfo.TrackID,
                    inMusicAlbum.AlbumInfo.TrackdatabaseID,
                    this,
                    inListInfo.GUID,
                    bPortalMode);

                if (inMusicAlbum.AlbumInfo.AlbumID == 0)
                {
                    inMusicAlbum.LargeTextMode = true;
                    inMusicAlbum.bRotateEffectEnable = false;
                    inMusicAlbum.Height *= selectBar.SCALE_VALUE;
                    inMusicAlbum.Margin = selectBar.musicMarginValue;
                }
            }
            catch (Exception)
            {

            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            xImagePool.HadChanged(xMusicAlbum[0]);
        }
        
        public void SetText(ResourceManager inResourceManager, System.Globalization.CultureInfo UICulture)
        {
            try
            {
                UICulture = GetUICulture();

                //---Menu string---
                sAutoLaunch = multiLanguage.GetString("AutoLaunch", UICulture);
                sExit = multiLanguage.GetString("Exit", UICulture);

                //---SelectChild---

                selectBar.tbSpinningSpeed.Text = inResourceManager.GetString("SpinningSpeed", UICulture);
                selectBar.tbEditPlaylist.Text = inResourceManager.GetString("EditPlaylists", UICulture);
                selectBar.sHelpFileName = inResourceManager.GetString("HelpFile", UICulture);
                selectBar.mnuTutorial.Header = inResourceManager.GetString("Tutorial", UICulture);
                selectBar.mnuFile.Header = inResourceManager.GetString("Help", UICulture);

                int tbEditPlaylistNumber = selectBar.tbEditPlaylist.Text.Length;

                foreach (string country in Countrys)
                {
                    string zh_CN_Stirng = UICulture.ToString();

                    if (zh_CN_Stirng.ToLower().IndexOf(country) > -1)
                    {
                        selectBar.btnMusicListEdit.Width = 220;
                        selectBar.BtnCanvasMusicListEdit.Width = 220;

                        selectBar.btnMusicListEdit_Press.Width = 220;
                        selectBar.btnMusicListEdit_Normal.Width = 220;
                        selectBar.btnMusicListEdit_Hover.Width = 220;
                        selectBar.tbEditPlaylist.Width = 180;

                        if (
                            (zh_CN_Stirng.ToLower().IndexOf("fi") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("tr") > -1) || 
                            (zh_CN_Stirng.ToLower().IndexOf("nl") > -1))
                        {
                            selectBar.btnMusicListEdit.Width = 260;
                            selectBar.BtnCanvasMusicListEdit.Width = 260;

                            selectBar.btnMusicListEdit_Press.Width = 260;
                            selectBar.btnMusicListEdit_Normal.Width = 260;
                            selectBar.btnMusicListEdit_Hover.Width = 260;
                            selectBar.tbEditPlaylist.Width = 220;


                            Canvas.SetLeft(selectBar.btnSpeed, Canvas.GetLeft(selectBar.btnSpeed) + 60);
                            Canvas.SetLeft(selectBar.tbSpinningSpeed, Canvas.GetLeft(selectBar.tbSpinningSpeed) + 60);
                        }

                        if (zh_CN_Stirng.ToLower().IndexOf("ja") > -1)
                        {
                            selectBar.btnMusicListEdit.Width = 240;
                            selectBar.BtnCanvasMusicListEdit.Width = 240;

                            selectBar.btnMusicListEdit_Press.Width = 240;
                            selectBar.btnMusicListEdit_Normal.Width = 240;
                            selectBar.btnMusicListEdit_Hover.Width = 240;
                            selectBar.tbEditPlaylist.Width = 180;

                            Canvas.SetLeft(selectBar.btnSpeed, Canvas.GetLeft(selectBar.btnSpeed) + 30);
                            Canvas.SetLeft(selectBar.tbSpinningSpeed, Canvas.GetLeft(selectBar.tbSpinningSpeed) + 30);
                        }
                    }

                    if (
                            (zh_CN_Stirng.ToLower().IndexOf("ru") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("pl") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("el") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("sv") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("lt") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("it") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("hu") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("no") > -1) ||
                            (zh_CN_Stirng.ToLower().IndexOf("bg") > -1))
                    {
                        Canvas.SetLeft(selectBar.btnSpeed, Canvas.GetLeft(selectBar.btnSpeed) + 3);
                    }
                }
            }
            catch (System.Exception ex)
            {
                
            }
        }

        public void ClosePortalScatteredMode()
        {
            try
            {
                DoMouseTapFunction();
            }
            catch (System.Exception ex)
            {
                
            }
        }

        private void DoMouseTapFunction()
        {
            try
            {
                VisibleBtn();
                if (btn_Play.Visibility == Visibility.Visible)
                {
                    bCanAlbumFadeIn = true;
                }
                bIsFirstTimeInPortal = false;
                if (!bIsAllFailed && AllowDrop)
                {
                    if (!bHasOffSet)
                    {
                        dispatcherBtnHiddenTimer.Stop();
                        dispatcherBtnHiddenTimer.Start();
                        bHiddebButtonTimerStart = true;
                        VisibleBtn();
                    }

                    HiddenBtnTimeStart();

                    if (!bHasOffSet && !bCanMove && !bIsSmall && bCanAlbumFadeIn)
                    {
                        selectBar.Hidden();

                        bCanAlbumFadeIn = false;

                        if (bAlbumIsFadIn)
                        {
                            iPlayerStatus = 1;
                            iCurrentStatus = 1;

                            ResetAlbumPowerFactor();

                            dispatcherTimer.Start();

                            AlbumFadeOut();
                        }
                    }
                }

                if (bIsSmall && !bHasOffSet)
                {
                    bIsSmall = false;
                    MusicControl MYmediaPlayer = this;
                    selectBar.SetSmall(bIsSmall);
                    //----- 測試新最大化動畫-----

                    (FindResource("sbMaximum") as Storyboard).Begin(MYmediaPlayer, true);
                }

                DoScatteredModeEvent(true,false);
            }
            catch (System.Exception ex)
            {

            }
        }

        #region  --- Init ---

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/mediaPlayer;component/mediaplayergadget.xaml", System.UriKind.Relative);

#line 1 "..\..\MediaPlayerGadget.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

#line default
#line hidden
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.myMusicGadget = ((MusicGadget.MusicControl)(target));

#line 10 "..\..\MediaPlayerGadget.xaml"
                    this.myMusicGadget.Loaded += new System.Windows.RoutedEventHandler(this.MYmediaPlayer_Loaded);

#line default
#line hidden

#line 11 "..\..\MediaPlayerGadget.xaml"
                    this.myMusicGadget.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.myMusicGadget_MouseDown);

#line default
#line hidden

#line 14 "..\..\MediaPlayerGadget.xaml"
                    this.myMusicGadget.MouseLeave += new System.Windows.Input.MouseEventHandler(this.myMusicGadget_MouseLeave);

#line default
#line hidden

#line 15 "..\..\MediaPlayerGadget.xaml"
                    this.myMusicGadget.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.myMusicGadget_MouseUp);

#line default
#line hidden

#line 16 "..\..\MediaPlayerGadget.xaml"
                    this.myMusicGadget.Drop += new System.Windows.DragEventHandler(this.myMusicGadget_Drop);

#line default
#line hidden
                    return;
                case 2:
                    this.LayoutRoot = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 3:
                    this.myMusic = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 4:
                    this.CD = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 5:
                    this.Clip = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 6:
                    this.imgAlbumArt = ((System.Windows.Controls.Image)(target));
                    return;
                case 7:
                    this.Path_0 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 8:
                    this.Path_1 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 9:
                    this.Path_3 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 10:
                    this.songName = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 11:
                    this.Path_2 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 12:
                    this.MoveTarget = ((System.Windows.Controls.InkCanvas)(target));

#line 35 "..\..\MediaPlayerGadget.xaml"
                    this.MoveTarget.MouseMove += new System.Windows.Input.MouseEventHandler(this.imgAlbumArt_MouseMove);

#line default
#line hidden

#line 39 "..\..\MediaPlayerGadget.xaml"
                    this.MoveTarget.PreviewMouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.imgAlbumArt_MouseUp);

#line default
#line hidden
                    return;
                case 13:
                    this.btn_Close = ((System.Windows.Controls.Canvas)(target));

#line 52 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Close.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.btn_Close_MouseDown);

#line default
#line hidden

#line 53 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Close.MouseLeave += new System.Windows.Input.MouseEventHandler(this.btn_Close_MouseLeave);

#line default
#line hidden

#line 54 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Close.MouseEnter += new System.Windows.Input.MouseEventHandler(this.btn_Close_MouseEnter);

#line default
#line hidden

#line 55 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Close.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.btn_Close_MouseUp);

#line default
#line hidden
                    return;
                case 14:
                    this.pathBtnClose = ((System.Windows.Shapes.Path)(target));
                    return;
                case 15:
                    this.Rectangle = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 16:
                    this.Rec_btn_Close = ((System.Windows.Shapes.Rectangle)(target));

#line 64 "..\..\MediaPlayerGadget.xaml"
                    this.Rec_btn_Close.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.btn_Close_MouseDown);

#line default
#line hidden
                    return;
                case 17:
                    this.btn_Prev = ((System.Windows.Controls.Canvas)(target));

#line 69 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Prev.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.btn_Prev_MouseLeftButtonDown);

#line default
#line hidden

#line 70 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Prev.MouseEnter += new System.Windows.Input.MouseEventHandler(this.btn_Prev_MouseEnter);

#line default
#line hidden

#line 71 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Prev.MouseLeave += new System.Windows.Input.MouseEventHandler(this.btn_Prev_MouseLeave);

#line default
#line hidden

#line 72 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Prev.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.btn_Prev_MouseUp);

#line default
#line hidden
                    return;
                case 18:
                    this.btn_Prev_Normal = ((System.Windows.Shapes.Path)(target));
                    return;
                case 19:
                    this.btn_Prev_Press = ((System.Windows.Shapes.Path)(target));
                    return;
                case 20:
                    this.btn_Prev_Hover = ((System.Windows.Shapes.Path)(target));
                    return;
                case 21:
                    this.Path_11 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 22:
                    this.btn_Next = ((System.Windows.Controls.Canvas)(target));

#line 95 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Next.MouseLeave += new System.Windows.Input.MouseEventHandler(this.btn_Next_MouseLeave);

#line default
#line hidden

#line 96 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Next.MouseEnter += new System.Windows.Input.MouseEventHandler(this.btn_Next_MouseEnter);

#line default
#line hidden

#line 97 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Next.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.btn_Next_MouseLeftButtonDown);

#line default
#line hidden

#line 98 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Next.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.btn_Next_MouseUp);

#line default
#line hidden
                    return;
                case 23:
                    this.btn_Next_Normal = ((System.Windows.Shapes.Path)(target));
                    return;
                case 24:
                    this.btn_Next_Press = ((System.Windows.Shapes.Path)(target));
                    return;
                case 25:
                    this.btn_Next_Hover = ((System.Windows.Shapes.Path)(target));
                    return;
                case 26:
                    this.Path_14 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 27:
                    this.btn_Play = ((System.Windows.Controls.Canvas)(target));

#line 123 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Play.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.btn_Play_MouseLeftButtonDown);

#line default
#line hidden

#line 124 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Play.MouseLeave += new System.Windows.Input.MouseEventHandler(this.btn_Play_MouseLeave);

#line default
#line hidden

#line 125 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Play.MouseEnter += new System.Windows.Input.MouseEventHandler(this.btn_Play_MouseEnter);

#line default
#line hidden

#line 126 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Play.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.btn_Play_MouseUp);

#line default
#line hidden
                    return;
                case 28:
                    this.btn_Play_Normal = ((System.Windows.Shapes.Path)(target));
                    return;
                case 29:
                    this.btn_Play_Press = ((System.Windows.Shapes.Path)(target));
                    return;
                case 30:
                    this.btn_Play_Hover = ((System.Windows.Shapes.Path)(target));
                    return;
                case 31:
                    this.pathPause = ((System.Windows.Shapes.Path)(target));
                    return;
                case 32:
                    this.pathPlay = ((System.Windows.Shapes.Path)(target));
                    return;
                case 33:
                    this.canvasVolumeProgress = ((System.Windows.Controls.Canvas)(target));

#line 153 "..\..\MediaPlayerGadget.xaml"
                    this.canvasVolumeProgress.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.canvasVolumeProgress_MouseDown);

#line default
#line hidden

#line 154 "..\..\MediaPlayerGadget.xaml"
                    this.canvasVolumeProgress.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.canvasVolumeProgress_MouseUp);

#line default
#line hidden

#line 155 "..\..\MediaPlayerGadget.xaml"
                    this.canvasVolumeProgress.MouseMove += new System.Windows.Input.MouseEventHandler(this.canvasVolumeProgress_MouseMove);

#line default
#line hidden

#line 156 "..\..\MediaPlayerGadget.xaml"
                    this.canvasVolumeProgress.MouseLeave += new System.Windows.Input.MouseEventHandler(this.canvasVolumeProgress_MouseLeave);

#line default
#line hidden
                    return;
                case 34:
                    this.Path_8 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 35:
                    this.Path_5_Copy = ((System.Windows.Shapes.Path)(target));
                    return;
                case 36:
                    this.vProgress = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 37:
                    this.RecVol = ((System.Windows.Shapes.Rectangle)(target));

#line 162 "..\..\MediaPlayerGadget.xaml"
                    this.RecVol.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.RecVol_MouseLeftButtonDown);

#line default
#line hidden

#line 163 "..\..\MediaPlayerGadget.xaml"
                    this.RecVol.MouseMove += new System.Windows.Input.MouseEventHandler(this.RecVol_MouseMove);

#line default
#line hidden

#line 164 "..\..\MediaPlayerGadget.xaml"
                    this.RecVol.MouseLeave += new System.Windows.Input.MouseEventHandler(this.RecVol_MouseLeave);

#line default
#line hidden

#line 165 "..\..\MediaPlayerGadget.xaml"
                    this.RecVol.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.RecVol_MouseUp);

#line default
#line hidden
                    return;
                case 38:
                    this.canvasBtn_Vol = ((System.Windows.Controls.Canvas)(target));

#line 169 "..\..\MediaPlayerGadget.xaml"
                    this.canvasBtn_Vol.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.canvasBtn_Vol_MouseLeftButtonDown);

#line default
#line hidden

#line 170 "..\..\MediaPlayerGadget.xaml"
                    this.canvasBtn_Vol.MouseLeave += new System.Windows.Input.MouseEventHandler(this.canvasBtn_Vol_MouseLeave);

#line default
#line hidden

#line 171 "..\..\MediaPlayerGadget.xaml"
                    this.canvasBtn_Vol.MouseEnter += new System.Windows.Input.MouseEventHandler(this.canvasBtn_Vol_MouseEnter);

#line default
#line hidden

#line 172 "..\..\MediaPlayerGadget.xaml"
                    this.canvasBtn_Vol.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.canvasBtn_Vol_MouseUp);

#line default
#line hidden
                    return;
                case 39:
                    this.btn_Vol = ((System.Windows.Controls.Canvas)(target));

#line 177 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Vol.MouseEnter += new System.Windows.Input.MouseEventHandler(this.btn_Vol_MouseEnter);

#line default
#line hidden

#line 178 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Vol.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.btn_Vol_MouseLeftButtonDown);

#line default
#line hidden
                    return;
                case 40:
                    this.canvasBtn_Vol_Hover = ((System.Windows.Shapes.Path)(target));
                    return;
                case 41:
                    this.Path_28_Copy = ((System.Windows.Shapes.Path)(target));
                    return;
                case 42:
                    this.canvasBtn_Vol_Press = ((System.Windows.Shapes.Path)(target));
                    return;
                case 43:
                    this.Path_21 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 44:
                    this.btn_Lunch = ((System.Windows.Controls.Canvas)(target));

#line 187 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Lunch.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.btnLunch_MouseLeftButtonDown);

#line default
#line hidden

#line 188 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Lunch.MouseLeave += new System.Windows.Input.MouseEventHandler(this.btnLunch_MouseLeave);

#line default
#line hidden

#line 189 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Lunch.MouseEnter += new System.Windows.Input.MouseEventHandler(this.btnLunch_MouseEnter);

#line default
#line hidden

#line 190 "..\..\MediaPlayerGadget.xaml"
                    this.btn_Lunch.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.btnLunch_MouseUp);

#line default
#line hidden
                    return;
                case 45:
                    this.Rec_btn_Lunch = ((System.Windows.Shapes.Rectangle)(target));

#line 194 "..\..\MediaPlayerGadget.xaml"
                    this.Rec_btn_Lunch.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.btnLunch_MouseLeftButtonDown);

#line default
#line hidden

#line 195 "..\..\MediaPlayerGadget.xaml"
                    this.Rec_btn_Lunch.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.btnLunch_MouseUp);

#line default
#line hidden
                    return;
                case 46:
                    this.SelectButtonGroup_Base = ((System.Windows.Shapes.Path)(target));
                    return;
                case 47:
                    this.btnLunch_Hover = ((System.Windows.Shapes.Path)(target));
                    return;
                case 48:
                    this.SelectButtonGroup_None = ((System.Windows.Shapes.Path)(target));
                    return;
                case 49:
                    this.btnLunch_Press = ((System.Windows.Shapes.Path)(target));
                    return;
                case 50:
                    this.Path_Lunch = ((System.Windows.Shapes.Path)(target));
                    return;
                case 51:
                    this.canvasTime = ((System.Windows.Controls.Canvas)(target));

#line 211 "..\..\MediaPlayerGadget.xaml"
                    this.canvasTime.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.canvasTime_MouseUp);

#line default
#line hidden

#line 212 "..\..\MediaPlayerGadget.xaml"
                    this.canvasTime.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.canvasTime_MouseDown);

#line default
#line hidden

#line 213 "..\..\MediaPlayerGadget.xaml"
                    this.canvasTime.MouseLeave += new System.Windows.Input.MouseEventHandler(this.canvasTime_MouseLeave);

#line default
#line hidden

#line 214 "..\..\MediaPlayerGadget.xaml"
                    this.canvasTime.MouseMove += new System.Windows.Input.MouseEventHandler(this.canvasTime_MouseMove);

#line default
#line hidden
                    return;
                case 52:
                    this.TimePath = ((System.Windows.Shapes.Path)(target));
                    return;
                case 53:
                    this.Path_5 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 54:
                    this.recProgress = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 55:
                    this.canvasTimeHander = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 56:
                    this.Path_28 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 57:
                    this.Path_38 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 58:
                    this.Path_29 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 59:
                    this.Path_30 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 60:
                    this.Path_31 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 61:
                    this.Path_32 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 62:
                    this.RecTimeHandler = ((System.Windows.Shapes.Rectangle)(target));

#line 226 "..\..\MediaPlayerGadget.xaml"
                    this.RecTimeHandler.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.RecTimeHandler_MouseLeftButtonDown);

#line default
#line hidden

#line 227 "..\..\MediaPlayerGadget.xaml"
                    this.RecTimeHandler.MouseLeave += new System.Windows.Input.MouseEventHandler(this.RecTimeHandler_MouseLeave);

#line default
#line hidden

#line 228 "..\..\MediaPlayerGadget.xaml"
                    this.RecTimeHandler.MouseMove += new System.Windows.Input.MouseEventHandler(this.RecTimeHandler_MouseMove);

#line default
#line hidden

#line 229 "..\..\MediaPlayerGadget.xaml"
                    this.RecTimeHandler.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.RecTimeHandler_MouseUp);

#line default
#line hidden
                    return;
                case 63:
                    this.Btn_Time = ((System.Windows.Controls.Canvas)(target));

#line 233 "..\..\MediaPlayerGadget.xaml"
                    this.Btn_Time.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Btn_Time_MouseEnter);

#line default
#line hidden
                    return;
                case 64:
                    this.TimeHander_Normal = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 65:
                    this.Path_59 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 66:
                    this.Path_60 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 67:
                    this.Path_61 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 68:
                    this.TimeHander_Hover = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 69:
                    this.Path_70 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 70:
                    this.Path_71 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 71:
                    this.Path_72 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 72:
                    this.TimeHander_Press = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 73:
                    this.Path_73 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 74:
                    this.Path_74 = ((System.Windows.Shapes.Path)(target));
                    return;
                case 75:
                    this.Path_75 = ((System.Windows.Shapes.Path)(target));
                    return;
            }
            this._contentLoaded = true;
        }

        #endregion

        private void SelectCurrentPlayingAlbum()
        {
            CheckCurrentPlayingListIsOutside();

            if (xMusicAlbum != null)
            {
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                    if (xMusicAlbum[i] != null)
                    {
                        if (IRemotingClient.sCurrentListName() == xMusicAlbum[i].AlbumInfo.AlbumText)
                        {
                            if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                            {
                                xMusicAlbum[i].IsSelected = true;
                            }
                            xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                        }

                        if (iNowPlayer == 0 && !bIsPlayingDropOneSong && IRemotingClient.sGetCurrentGUID() == xMusicAlbum[i].AlbumInfo.AlbumGUID )
                        {
                            if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                            {
                                xMusicAlbum[i].IsSelected = true;
                            }
                            xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                        }
                    }
                }
            }
        }

        private class AlbumArrayListUnit
        {
            public double targetX;
            public double targetY;
            public double originX;
            public double originY;
            public double outX;
            public double outY;
            public double angle;
            public double dPowerFactor;
            public bool bIsAnimationDone;
            public string GUID;
        }

        public delegate void FunctionDelegate();
        public delegate void dlWMCloseDelegate();
        delegate void dlChangeTextBoxDelegate(string logText);
        delegate void dlGetListAlbumArtDelegate(bool bIsPortalMode);
        delegate void dlGetDropInfoDelegate(DragEventArgs DragHandler);
        public delegate void dlStopUIDelegate(object sender);
        delegate void dlChangeTimeProgressDelegate();
        delegate void dlSetAlbumArtDelegate(ListInfo inListInfo, MusicAlbum inMusicAlbum);
        delegate void dlSetAlbumArtItunesDelegate(ListInfoItunes inListInfo, MusicAlbum inMusicAlbum);
        delegate void dlClearSelectBarItemDelegate();
    }



    class AlbumXML
    {
        private static Mutex AlbumXMLMutex = new Mutex(false, @"Global\" + Environment.UserName + " AlbumXMLMutex");

        public struct AlbumSettingUnit
        {
            public string PlaylistName;
            public string AlbumGUID;
            public int SourceID;
            public int PlaylistID;
            public int TrackID;
            public int TrackdatabaseID;
            public int IsAlbumOutside;
        }

        public void WriteAlbumSetting(List<AlbumSettingUnit> list, int Player)
        {
            AlbumXMLMutex.WaitOne();

            XmlTextWriter textWritter = null;
            string xmlFileName = Environment.GetEnvironmentVariable("APPDATA") + @"\TouchGadget";
            if (Player == 0)
            {
                xmlFileName = xmlFileName + @"\WMPAlbumSetting.xml";
            }
            else
            {
                xmlFileName = xmlFileName + @"\iTunesAlbumSetting.xml"; 
            }

            xmlFileName = xmlFileName.Replace(@"file:\", "");


            System.IO.FileStream fp = System.IO.File.Create(xmlFileName);

            textWritter = new XmlTextWriter(fp, null);
            textWritter.Formatting = Formatting.Indented;

            textWritter.WriteStartDocument();
            textWritter.WriteComment("Album Information List");
            textWritter.WriteStartElement("Album_List");

            AlbumSettingUnit AS = new AlbumSettingUnit();


            for (int i = 0; i < list.Count; i++)
            {
                AS = list.ElementAt(i);

                textWritter.WriteStartElement("Album_" + i);

                textWritter.WriteStartElement("PLAYLISTNAME");
                    textWritter.WriteAttributeString("playlistname", AS.PlaylistName);
                textWritter.WriteEndElement();

                textWritter.WriteStartElement("ISALBUMOUTSIDE");
                    textWritter.WriteAttributeString("isalbumoutside", AS.IsAlbumOutside.ToString());
                textWritter.WriteEndElement();
                
                textWritter.WriteStartElement("ALBUMGUID");
                    textWritter.WriteAttributeString("albumguid", AS.AlbumGUID);
                textWritter.WriteEndElement();

                textWritter.WriteStartElement("SOURCEID");
                    textWritter.WriteAttributeString("sourceid", AS.SourceID.ToString());
                textWritter.WriteEndElement();

                textWritter.WriteStartElement("PLAYLISTID");
                    textWritter.WriteAttributeString("playlistid", AS.PlaylistID.ToString());
                textWritter.WriteEndElement();

                textWritter.WriteStartElement("TRACKID");
                    textWritter.WriteAttributeString("trackid", AS.TrackID.ToString());
                textWritter.WriteEndElement();

                textWritter.WriteStartElement("TRACKDATABASEID");
                    textWritter.WriteAttributeString("trackdatabaseid", AS.TrackdatabaseID.ToString());
                textWritter.WriteEndElement();


                textWritter.WriteEndElement();
            }

            textWritter.WriteEndDocument();
            textWritter.Flush();
            textWritter.Close();

            fp.Close();

            AlbumXMLMutex.ReleaseMutex();
        }

        public List<AlbumSettingUnit> readAlbumSetting(int Player)
        {
            AlbumXMLMutex.WaitOne();

            List<AlbumSettingUnit> list = new List<AlbumSettingUnit>();

            AlbumSettingUnit AS = new AlbumSettingUnit();
            try
            {
                XmlTextReader reader;

                string xmlFileName = Environment.GetEnvironmentVariable("APPDATA") + @"\TouchGadget\";

                if (Player == 0)
                {
                    xmlFileName = xmlFileName + @"\WMPAlbumSetting.xml";
                }
                else
                {
                    xmlFileName = xmlFileName + @"\iTunesAlbumSetting.xml";
                }

                xmlFileName = xmlFileName.Replace(@"file:\", "");

                if (System.IO.File.Exists(xmlFileName))
                {
                    reader = new XmlTextReader(xmlFileName);
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    reader.XmlResolver = null;
                    reader.MoveToContent();
                    do
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name.Equals("ISALBUMOUTSIDE"))
                            {
                                AS.IsAlbumOutside = Convert.ToInt32(reader.GetAttribute("isalbumoutside"));
                            }
                            else if (reader.Name.Equals("PLAYLISTNAME"))
                            {
                                AS.PlaylistName = reader.GetAttribute("playlistname");
                            }
                            else if (reader.Name.Equals("ALBUMGUID"))
                            {
                                AS.AlbumGUID = reader.GetAttribute("albumguid");
                            }
                            else if (reader.Name.Equals("SOURCEID"))
                            {
                                AS.SourceID = Convert.ToInt32(reader.GetAttribute("sourceid"));
                            }
                            else if (reader.Name.Equals("PLAYLISTID"))
                            {
                                AS.PlaylistID = Convert.ToInt32(reader.GetAttribute("playlistid"));
                            }
                            else if (reader.Name.Equals("TRACKID"))
                            {
                                AS.TrackID = Convert.ToInt32(reader.GetAttribute("trackid"));
                            }
                            else if (reader.Name.Equals("TRACKDATABASEID"))
                            {
                                AS.TrackdatabaseID = Convert.ToInt32(reader.GetAttribute("trackdatabaseid"));

                                list.Add(AS);
                            }
                        }
                    } while (reader.Read());

                    reader.Close();
                }
            }
            catch(Exception ex)
            {
            }

            AlbumXMLMutex.ReleaseMutex();

            return list;
        }
    }
}
