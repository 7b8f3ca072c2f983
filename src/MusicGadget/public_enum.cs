/*
 * Declares delegate signatures shared across the gadget, and small enums for list changes, album
 * position, animation direction, button and player state, the selected player and portal status.
 */
namespace MusicGadget
{
    using System;
    using AlbumControlLibrary;

    public delegate void UpdateTimeProgressDelegate(object msg);
    public delegate void MediaChangeDelegate(string Info, bool bGetDropOneSong);
    public delegate void dlAlbumDragOutHandlerDelegate(object album);
    public delegate void AlbumDragInDelegate(object album);
    public delegate void AlbumDragOutDelegate(object album);
    public delegate void EditPlaylistDelegate();
    public delegate void ReReadAlbumOutDelegate();
    public delegate void PlayStateChangeDelegate(string sPlayState);
    public delegate void ScatteredEventHandler(bool bIsScatteredMode, int Control);
    public delegate bool dlCheckAlbumExistDelegate(object album);
    public delegate void dlMenuClickedHandlerDelegate(int selectMenuName);
    public delegate void PlayerChangeDelegate(int iPlayerSelectInfo);


    /// <summary>
    /// Result of ListInfo.GetChangeInfo; ImagePool.HadChanged acts only on AlbumArtDeleted and
    /// NameChanged.
    /// </summary>
    public enum AlbumListChangeInfo
    {
        ListDeleted = 0,
        AlbumArtDeleted,
        NameChanged,
        NoChanged	
    }

    enum AlbumPosition
    {
        Inside = 0,
        Outside = 1,
        AlbumHasBeenDelete
    } // enum AlbumPosition

    enum AnimationAngle
    {
        ClockWise = 0,
        CounterClockWise
    }

    enum ButtonState
    {
        HiddenBtnMode = 0,
        ShowBtnMode
    } // enum ButtonState

    enum PlayerState
    {
        Normal = 0,
        SmallMode
    } // enum PlayerState

    enum PlayerStatus
    {
        Normal = 0,
        AllAlbumInside
    } // enum PlayerStatus

    /// <summary>
    /// ImagePool has branches only for WMP and iTunes, so Max_Player gets none of their work.
    /// </summary>
    enum PlayerSelected
    {
        WMP = 0,
        iTunes,
        Max_Player
    }
    [Serializable]
    public enum PortalStatus
    {
        Open = 0,
        Close,
        NonExist
    } // enum PortalStatus
}
