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
using ShareUtilityLib;
using System.Windows.Media.Animation;
using System.Diagnostics.Eventing;
using System.Windows.Threading;
using System.Xml.Serialization;


namespace MusicGadget
{
    public partial class MusicControl : UserControl
    {

        /// <summary>
        /// Refreshes a cover's type and art from inListInfo but keeps the cover's own text and ID.
        /// This overload passes 0 for SourceID, PlaylistID, TrackID and TrackdatabaseID. Any
        /// exception is swallowed, and the cover keeps whatever steps had already run.
        /// </summary>
        private void SetMusicAlbum(ListInfo inListInfo, MusicAlbum inMusicAlbum)
        {
            try
            {
                Uri inAlbumArtURI = inListInfo.AlbumArtUri;
                MusicAlbumType inMusicAlbumType = inListInfo.xGetMusicAlbumType;

                // OriginalString is tested as a file path. A missing file, or a URI that is not a
                // local path, falls back to cdrom.png.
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

                // ID 0 covers get the large-text layout with rotation turned off.
                if (inMusicAlbum.AlbumInfo.AlbumID == 0)
                {
                    inMusicAlbum.LargeTextMode = true;
                    inMusicAlbum.bRotateEffectEnable = false;
                    // The height is multiplied, not set, so each call on the same ID 0 cover
                    // scales it again by SCALE_VALUE.
                    inMusicAlbum.Height *= selectBar.SCALE_VALUE;
                    inMusicAlbum.Margin = selectBar.musicMarginValue;
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Works like the ListInfo overload, except the cover keeps its own four iTunes IDs instead
        /// of getting 0.
        /// </summary>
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

        /// <summary>
        /// Needs at least one cover in xMusicAlbum; with none, the index throws here.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            xImagePool.HadChanged(xMusicAlbum[0]);
        }
        
        /// <summary>
        /// Sets the menu and select-bar texts and widens the playlist button for cultures that need
        /// more room. The UICulture argument is replaced by GetUICulture() before use, so the value
        /// passed in has no effect.
        /// </summary>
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

                // Codes are matched as substrings anywhere in the lowercased culture name, region
                // part included. The Canvas.SetLeft shifts below add to the current position.
                // Every matching Countrys entry and every later call of SetText moves btnSpeed and
                // tbSpinningSpeed again.
                foreach (string country in Countrys)
                {
                    string sCultureName = UICulture.ToString();

                    if (sCultureName.ToLower().IndexOf(country) > -1)
                    {
                        selectBar.btnMusicListEdit.Width = 220;
                        selectBar.BtnCanvasMusicListEdit.Width = 220;

                        selectBar.btnMusicListEdit_Press.Width = 220;
                        selectBar.btnMusicListEdit_Normal.Width = 220;
                        selectBar.btnMusicListEdit_Hover.Width = 220;
                        selectBar.tbEditPlaylist.Width = 180;

                        // Checked after the 220 widths, so these codes end at 260 with a 60 shift.
                        // A name that also contains "ja" is then set to 240 and shifted another
                        // 30.
                        if (
                            (sCultureName.ToLower().IndexOf("fi") > -1) ||
                            (sCultureName.ToLower().IndexOf("tr") > -1) || 
                            (sCultureName.ToLower().IndexOf("nl") > -1))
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

                        if (sCultureName.ToLower().IndexOf("ja") > -1)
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

                    // Runs on the pass whose entry equals Countrys[0], whether or not the culture
                    // matched any entry. With distinct entries the 3-pixel nudge applies once per
                    // call. An empty Countrys runs no pass, so index 0 is never read.
                    if (country == Countrys[0] && (
                            (sCultureName.ToLower().IndexOf("ru") > -1) ||
                            (sCultureName.ToLower().IndexOf("pl") > -1) ||
                            (sCultureName.ToLower().IndexOf("el") > -1) ||
                            (sCultureName.ToLower().IndexOf("sv") > -1) ||
                            (sCultureName.ToLower().IndexOf("lt") > -1) ||
                            (sCultureName.ToLower().IndexOf("it") > -1) ||
                            (sCultureName.ToLower().IndexOf("hu") > -1) ||
                            (sCultureName.ToLower().IndexOf("no") > -1) ||
                            (sCultureName.ToLower().IndexOf("bg") > -1)))
                    {
                        Canvas.SetLeft(selectBar.btnSpeed, Canvas.GetLeft(selectBar.btnSpeed) + 3);
                    }
                }
            }
            catch (System.Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Closing scattered mode from outside reuses the tap handler, including its final
        /// DoScatteredModeEvent call.
        /// </summary>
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

        /// <summary>
        /// VisibleBtn runs first so the btn_Play check sees the buttons as just shown.
        /// </summary>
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
                        // Stopping before starting makes the hide countdown run a full interval
                        // from this tap.
                        dispatcherBtnHiddenTimer.Stop();
                        dispatcherBtnHiddenTimer.Start();
                        bHiddebButtonTimerStart = true;
                        VisibleBtn();
                    }

                    HiddenBtnTimeStart();

                    // bCanAlbumFadeIn is cleared below, so another tap does not fade the covers
                    // out again until the flag is set once more.
                    if (!bHasOffSet && !bCanMove && !bIsSmall && bCanAlbumFadeIn)
                    {
                        selectBar.Hidden();

                        bCanAlbumFadeIn = false;

                        if (bAlbumIsFadIn)
                        {
                            iPlayerStatus = (int)AlbumipControlStatus.PlayerPlaying;
                            iCurrentStatus = (int)AlbumipControlStatus.PlayerPlaying;

                            ResetAlbumPowerFactor();

                            dispatcherTimer.Start();

                            AlbumFadeOut();
                        }
                    }
                }

                // The select bar leaves small mode first, then sbMaximum starts. Passing true to
                // Begin makes the storyboard controllable later.
                if (bIsSmall && !bHasOffSet)
                {
                    bIsSmall = false;
                    selectBar.SetSmall(bIsSmall);
                    //----- 測試新最大化動畫-----

                    (FindResource("sbMaximum") as Storyboard).Begin(this, true);
                }

                // Runs on every tap, whichever branches above applied.
                DoScatteredModeEvent(true,false);
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Uses the same selection rule as the loop in SettingSelectBarDataForEditPlayList, but
        /// skips null slots. CheckCurrentPlayingListIsOutside runs first. It pauses a playing list
        /// whose cover is inside the bar and clears all selection before covers are marked.
        /// </summary>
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

                        if (iNowPlayer == (int)PlayerSelected.WMP && !bIsPlayingDropOneSong && IRemotingClient.sGetCurrentGUID() == xMusicAlbum[i].AlbumInfo.AlbumGUID )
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

        /// <summary>
        /// Animation state for one cover, matched to its cover by GUID in ResetXAlbumSettingArray.
        /// </summary>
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
        delegate void dlGetListAlbumArtDelegate(bool bIsPortalMode);
        delegate void dlGetDropInfoDelegate(DragEventArgs DragHandler);
        public delegate void dlStopUIDelegate(object sender);
        delegate void dlSetAlbumArtDelegate(ListInfo inListInfo, MusicAlbum inMusicAlbum);
        delegate void dlSetAlbumArtItunesDelegate(ListInfoItunes inListInfo, MusicAlbum inMusicAlbum);
        delegate void dlClearSelectBarItemDelegate();
    }



    class AlbumXML
    {
        /// <summary>
        /// The name has the Global prefix and the user name, so every process of the same user, in
        /// any session, shares one lock over both setting files.
        /// </summary>
        private static Mutex AlbumXMLMutex = new Mutex(false, @"Global\" + Environment.UserName + " AlbumXMLMutex");

        /// <summary>
        /// A value type. The reader reuses one instance and List.Add stores a copy, so a field
        /// missing from an entry keeps the value from the previous entry.
        /// </summary>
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

        /// <summary>
        /// Player 0 writes the WMP file; any other value writes the iTunes file. File.Create
        /// replaces an existing file. A missing TouchGadget folder throws to the caller once the
        /// finally block has run.
        /// </summary>
        public void WriteAlbumSetting(List<AlbumSettingUnit> list, int Player)
        {
            AlbumXMLMutex.WaitOne();

            XmlTextWriter textWritter = null;
            System.IO.FileStream fp = null;
            try
            {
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


                fp = System.IO.File.Create(xmlFileName);

                // With a null encoding, XmlTextWriter writes UTF-8 and leaves out the encoding
                // declaration.
                textWritter = new XmlTextWriter(fp, null);
                textWritter.Formatting = Formatting.Indented;

                textWritter.WriteStartDocument();
                textWritter.WriteComment("Album Information List");
                textWritter.WriteStartElement("Album_List");

                AlbumSettingUnit AS = new AlbumSettingUnit();


                for (int i = 0; i < list.Count; i++)
                {
                    AS = list.ElementAt(i);

                    // Entries are named Album_0, Album_1 and so on. The reader ignores these names
                    // and uses only the child elements.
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

                    // TRACKDATABASEID must stay the last child, because readAlbumSetting adds an
                    // entry only when it reaches this element.
                    textWritter.WriteStartElement("TRACKDATABASEID");
                        textWritter.WriteAttributeString("trackdatabaseid", AS.TrackdatabaseID.ToString());
                    textWritter.WriteEndElement();


                    textWritter.WriteEndElement();
                }

                textWritter.WriteEndDocument();
                textWritter.Flush();
                textWritter.Close();
            }
            finally
            {
                // A missing folder or a locked file must not leave the file open or the mutex
                // owned.
                if (fp != null)
                    fp.Close();
                AlbumXMLMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Player picks the file the same way as in WriteAlbumSetting. A missing file gives an
        /// empty list. Any read or parse error stops reading and returns the entries completed so
        /// far. The mutex is released on both paths.
        /// </summary>
        public List<AlbumSettingUnit> readAlbumSetting(int Player)
        {
            AlbumXMLMutex.WaitOne();

            List<AlbumSettingUnit> list = new List<AlbumSettingUnit>();

            AlbumSettingUnit AS = new AlbumSettingUnit();
            XmlTextReader reader = null;
            try
            {
                // This trailing backslash plus the one added below makes a doubled separator,
                // which Windows path handling reads as one, so the path names the same file the
                // writer uses.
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
                    // DTDs are ignored and no resolver is set, so reading never fetches external
                    // resources.
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    reader.XmlResolver = null;
                    // Moves to the root element so the do-while looks at it before the first Read.
                    reader.MoveToContent();
                    do
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name.Equals("ISALBUMOUTSIDE"))
                            {
                                // Convert.ToInt32 turns a missing attribute (null) into 0. A
                                // non-numeric value throws and ends the read.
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

                                // Adds a copy of the fields gathered so far. Elements after the
                                // last TRACKDATABASEID are read but never added.
                                list.Add(AS);
                            }
                        }
                    } while (reader.Read());

                    reader.Close();
                }
            }
            catch(Exception ex)
            {
                if (reader != null)
                    reader.Close();
            }

            // Placed after the catch, so the mutex is released after success and after a caught
            // error alike.
            AlbumXMLMutex.ReleaseMutex();

            return list;
        }
    }
}
