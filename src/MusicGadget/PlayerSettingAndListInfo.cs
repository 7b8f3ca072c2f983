/*
 * Saves per-album volume and speed settings to an XML file under the user's APPDATA folder and
 * reads them back, with the player argument choosing a WMP file or an iTunes file.
 * WritePlayerSetting rebuilds the file with one Album_i element per list entry, each holding a
 * VOLUME and a SPEED child, and readPlayerSetting walks that file and rebuilds the list in
 * document order. ListInfo and ListInfoItunes wrap a WMP media item or an iTunes playlist and
 * expose its name, art URI, identifier and album type, which both compute the same way.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Xml;


namespace MusicGadget
{
    /// <summary>
    /// XML檔案地更新写入
    /// </summary>
    class PlayerSettingXML
    {
        #region 写入设定档部分
        /// <summary>
        /// Settings for one album; the writer raises Volume to at least 5 when saving, while the
        /// reader returns whatever number is stored.
        /// </summary>
        public struct PlayerSettingUnit
        {
            public int Volume;
            public double Speed;
        }
        /// <summary>
        /// Entries are named by list position, so the third entry becomes Album_2. Any exception is
        /// caught and ignored, including a missing TouchGadget folder, which File.Create does not
        /// create, so the caller gets no signal that nothing was written.
        /// </summary>
        public void WritePlayerSetting(List<PlayerSettingUnit> list, int Player)
        {
            XmlTextWriter myxml = null;

            #region 写入相簿的设定
            try
            {
                string dic = Environment.GetEnvironmentVariable("APPDATA")
                        + "\\TouchGadget\\";

                // Player 0 selects the WMP file; any other value selects the iTunes file.
                // readPlayerSetting uses the same mapping.
                if (Player == 0)
                {
                    dic = dic + "\\WMPPlayerSetting.xml";
                }
                else
                {
                    dic = dic + "\\iTunesPlayerSetting.xml";
                }

                // Strips any "file:\" prefix from the path; readPlayerSetting repeats the same
                // step so both methods resolve to the same file.
                dic = dic.Replace("file:\\", "");

                
                
                // File.Create truncates an existing file, so the previous settings are replaced as
                // a whole, not merged.
                FileStream fs = System.IO.File.Create(dic);
                // A null encoding makes XmlTextWriter write UTF-8.
                myxml = new XmlTextWriter(fs, null);

                myxml.Formatting = Formatting.Indented;

                myxml.WriteStartDocument();
                myxml.WriteComment("Album Information List");

                myxml.WriteStartElement("Album_List");

                PlayerSettingUnit temp = new PlayerSettingUnit();
                for (int i = 0; i < list.Count; i++)
                {
                    temp = list.ElementAt(i);
                    myxml.WriteStartElement("Album_" + i);
                    myxml.WriteStartElement("VOLUME");
                    // Volumes of 5 or below are written as 5: 0 or -3 is saved as "5", while 40 is
                    // saved as "40".
                    if (temp.Volume <= 5)
                    {
                        myxml.WriteAttributeString("volume", "5");
                    }
                    else
                    {
                        myxml.WriteAttributeString("volume", temp.Volume.ToString());
                    }
                    myxml.WriteEndElement();

                    myxml.WriteStartElement("SPEED");
                    // The speed is formatted with the current culture, and the reader parses it
                    // with the current culture too, so both must run under the same one; 1.5
                    // becomes "1,5" in cultures that use a comma.
                    myxml.WriteAttributeString("speed", temp.Speed.ToString());
                    myxml.WriteEndElement();
                    myxml.WriteEndElement();
                }

                myxml.WriteEndDocument();
                myxml.Flush();
                myxml.Close();

                fs.Close();
            }
            catch (Exception)
            {
            }
            #endregion
        }
        #endregion

        #region 读取设定档部分 -- 相簿设定
        /// <summary>
        /// Returns the saved list for Player (0 for WMP, anything else for iTunes), or an empty
        /// list if the file does not exist. Album_i names are ignored: each VOLUME sets the pending
        /// volume and each SPEED completes an entry and appends it. Because temp is a struct, Add
        /// stores a copy, and reusing it is safe; a SPEED without its own VOLUME keeps the previous
        /// entry's volume.
        /// </summary>
        public List<PlayerSettingUnit> readPlayerSetting(int Player)
        {
            List<PlayerSettingUnit> list = new List<PlayerSettingUnit>();
            PlayerSettingUnit temp = new PlayerSettingUnit();
            XmlTextReader reader = null;
            try
            {
                string dic = Environment.GetEnvironmentVariable("APPDATA")
                        + "\\TouchGadget\\";

                if (Player == 0)
                {
                    dic = dic + "\\WMPPlayerSetting.xml";
                }
                else
                {
                    dic = dic + "\\iTunesPlayerSetting.xml";
                }

                dic = dic.Replace("file:\\", "");

                if (File.Exists(dic))
                {
                    reader = new XmlTextReader(dic);

                    // MoveToContent skips the declaration and comment so the do-while loop
                    // examines the root element before its first Read.
                    reader.MoveToContent();

                    do
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (reader.Name.Equals("VOLUME"))
                                {
                                    // A missing volume attribute reaches Convert.ToInt32 as null
                                    // and gives 0; a missing speed likewise gives 0.0.
                                    temp.Volume = Convert.ToInt32(reader.GetAttribute("volume"));
                                }
                                else
                                {
                                    if (reader.Name.Equals("SPEED"))
                                    {
                                        temp.Speed = Convert.ToDouble(reader.GetAttribute("speed"));
                                        list.Add(temp);
                                    }
                                }
                                break;
                        }

                    } while (reader.Read());

                    reader.Close();
                }

            }
            catch (Exception)
            {
                // On a parse failure the reader is closed and the entries collected before the
                // failure are still returned.
                if (reader != null)
                    reader.Close();
            }

            return list;
        }
        #endregion
    }

    #region 包装起来地参数用来传递使用
    //用来传递进相簿中使用的参数
    public class MusicAlbumSettingInfo
    {
        public AlbumControlLibrary.MusicAlbumType inMusicAlbumType;
        public Uri inAlbumUri;
        public String inAlbumText;
        public System.Windows.UIElement inControl;
        public String inGUID;
        public bool bPortalMode;
        public int AlbumID;
    };
    #endregion
    #region 相簿设定地介面方法 ， 注意注意！ 请同时到ListInfoItunes处同步修改介面
    /// <summary>
    /// Snapshot of a WMP media item taken at construction; its sourceURL serves as the GUID and the
    /// construction time is the baseline for change detection.
    /// </summary>
    class ListInfo
    {
        private string sCurrentFilePath;
        private string sCurrentListName;
        private Uri sAlbumArtPath;
        private DateTime xFirstTime;
        private double dSongCount;

        public ListInfo()
        {

        }

        public ListInfo(WMPLib.IWMPMedia inPlaylist)
        {

            sCurrentFilePath = inPlaylist.sourceURL; //来源取得方式

            sCurrentListName = inPlaylist.name;             //列表名称
            dSongCount = inPlaylist.markerCount;            //歌曲数量

            // bHadChanged compares against this construction time, not the file's own time, so any
            // write to the source after construction counts as a change.
            xFirstTime = DateTime.Now;                      //取得目前捉入列表的时间
        }

        public bool bHadChanged       //检查与上次读取的资料差异来侦测来源的变更
        {
            get
            {
                // A source written 3 seconds after construction gives 3, which is more than 0, so
                // the result is true; a missing file yields a very early write time, a negative
                // difference and false.
                double dResult = System.IO.File.GetLastWriteTime(sCurrentFilePath).Subtract(xFirstTime).TotalSeconds;

                if (dResult > 0)
                    return true;

                return false;
            }
        }

        public Uri AlbumArtUri
        {
            get { return sAlbumArtPath; }
            set {   sAlbumArtPath = value;             }
        }
        public string Name
        {
            get { return sCurrentListName; }
            set {  sCurrentListName = value; }
        }

        /// <summary>
        /// The getter also rewrites AlbumArtUri. Null art or "cdrom.png" gives UnknownAlbum. Any
        /// other art on a list named "25 Most Played" gives SpecialAlbum and switches the art to
        /// cdrom.png. Anything else gives ListAlbum with the art kept. After a first read with null
        /// art, the art is "cdrom.png", so later reads take the second branch and still give
        /// UnknownAlbum.
        /// </summary>
        public AlbumControlLibrary.MusicAlbumType xGetMusicAlbumType           //取得当前相簿的形态
        {
            get
            {
                AlbumControlLibrary.MusicAlbumType xReturn = AlbumControlLibrary.MusicAlbumType.ListAlbum;

                if (sAlbumArtPath == null)       //位置图片者使用设定中的图片来显示
                {
                    xReturn = AlbumControlLibrary.MusicAlbumType.UnknownAlbum;
                    AlbumArtUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                }
                else
                {
                    string sName = sAlbumArtPath.OriginalString;

                    if (sName == "cdrom.png")//本地
                    {
                        xReturn = AlbumControlLibrary.MusicAlbumType.UnknownAlbum;
                        AlbumArtUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                    }
                    else
                    {
                        if (sCurrentListName == "25 Most Played")
                        {
                            xReturn = AlbumControlLibrary.MusicAlbumType.SpecialAlbum;
                            AlbumArtUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                        }
                    }
                }
                return xReturn;
            }
        }
        public string GUID
        {
            get { return sCurrentFilePath; }
        }
        
        /// <summary>
        /// Checks run in priority order and only the first difference is reported. A name change
        /// updates the stored name, so the next call with the same playlist gives NoChanged.
        /// AlbumArtUri is read here, so it must be set before the call.
        /// </summary>
        public AlbumListChangeInfo GetChangeInfo(WMPLib.IWMPMedia inPlaylist)    //取得相簿与来源档案的差异，使用相簿时使用
        {
            if (!File.Exists(sCurrentFilePath))
            {
                return AlbumListChangeInfo.ListDeleted;
            }

            if (!File.Exists(sAlbumArtPath.OriginalString))
            {
                return AlbumListChangeInfo.AlbumArtDeleted;
            }

            if (sCurrentListName != inPlaylist.name)
            {
                sCurrentListName = inPlaylist.name;
                return AlbumListChangeInfo.NameChanged;
            }
            return AlbumListChangeInfo.NoChanged;
        }
    }

    /// <summary>
    /// iTunes counterpart of ListInfo, with the same name, art and type logic but no change
    /// detection.
    /// </summary>
    class ListInfoItunes
    {
        private string sCurrentFilePath;
        private string sCurrentListName;
        private Uri sAlbumArtPath;
        private DateTime xFirstTime;
        private double dSongCount;

        public ListInfoItunes()
        {

        }

        public ListInfoItunes(iTunesLib.IITPlaylist inPlaylist)
        {
            // The identifier joins four numeric IDs with no separator, so IDs 1, 2, 3 and 4 give
            // "1234"; GUID returns this string.
            sCurrentFilePath = inPlaylist.sourceID.ToString() + inPlaylist.playlistID.ToString() + inPlaylist.trackID.ToString() + inPlaylist.TrackDatabaseID.ToString();
            sCurrentListName = inPlaylist.Name;             //列表名称

        }

        public Uri AlbumArtUri
        {
            get { return sAlbumArtPath; }
            set { sAlbumArtPath = value; }
        }
        public string Name
        {
            get { return sCurrentListName; }
            set { sCurrentListName = value; }
        }

        /// <summary>
        /// Same rules and side effect as ListInfo.xGetMusicAlbumType: null or "cdrom.png" art gives
        /// UnknownAlbum, and the "25 Most Played" name gives SpecialAlbum with the art switched to
        /// cdrom.png.
        /// </summary>
        public AlbumControlLibrary.MusicAlbumType xGetMusicAlbumType           //取得当前相簿的形态
        {
            get
            {
                AlbumControlLibrary.MusicAlbumType xReturn = AlbumControlLibrary.MusicAlbumType.ListAlbum;

                if (sAlbumArtPath == null)       //位置图片者使用设定中的图片来显示
                {
                    xReturn = AlbumControlLibrary.MusicAlbumType.UnknownAlbum;
                    AlbumArtUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                }
                else
                {
                    string sName = sAlbumArtPath.OriginalString;

                    if (sName == "cdrom.png")//本地
                    {
                        xReturn = AlbumControlLibrary.MusicAlbumType.UnknownAlbum;
                        AlbumArtUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                    }
                    else
                    {
                        if (sCurrentListName == "25 Most Played")
                        {
                            xReturn = AlbumControlLibrary.MusicAlbumType.SpecialAlbum;
                            AlbumArtUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                        }
                    }
                }
                return xReturn;
            }
        }
        public string GUID
        {
            get { return sCurrentFilePath; }
        }
    }
    #endregion


   
}
