using System;
using System.Runtime.InteropServices;

namespace iOSDeviceManager.Helper
{
    /// <summary>
    /// 备份
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void BackupProgress(double progress);

    /// <summary>
    /// 备份结果
    /// </summary>
    /// <param name="errcode"></param>
    /// <param name="errdsc"></param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void BackupResult(int errcode, string errdsc);

    /// <summary>
    /// 备份文件
    /// </summary>
    /// <param name="utf8_devpath">在设备上的路径</param>
    /// <param name="hashname">保存到电脑上文件名</param>
    /// <returns>是否继续备份</returns>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate bool BackupFile(string utf8_devpath, string hashname);

    /// <summary>
    /// 备份数据
    /// </summary>
    [Flags]
    public enum BackupType : Int64
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 联系人
        /// </summary>
        Contacts = 0x1,

        /// <summary>
        /// 短信
        /// </summary>
        Messages = 0x1 << 1,

        /// <summary>
        /// 日历
        /// </summary>
        Calendar = 0x1 << 2,

        /// <summary>
        /// 提醒
        /// </summary>
        Reminders = 0x1 << 3,

        /// <summary>
        /// 通话记录
        /// </summary>
        CallLogs = 0x1 << 4,

        /// <summary>
        /// 相机照片
        /// </summary>
        CameraPhotos = 0x1 << 5,

        /// <summary>
        /// 相机视频
        /// </summary>
        CameraVideos = 0x1 << 6,

        /// <summary>
        /// 照片
        /// </summary>
        Photos = CameraPhotos | CameraVideos,

        /// <summary>
        /// 音乐
        /// </summary>
        Music = 0x1 << 7,

        /// <summary>
        /// 视频
        /// </summary>
        Videos = 0x1 << 8,

        /// <summary>
        /// Apps
        /// </summary>
        Apps = 0x1 << 9,

        /// <summary>
        /// Apps数据
        /// </summary>
        AppData = 0x1 << 10,

        /// <summary>
        ///  铃声
        /// </summary>
        Ringtones = 0x1 << 11,

        /// <summary>
        ///  录音
        /// </summary>
        Recordings = 0x1 << 12,

        /// <summary>
        /// 语音留言
        /// </summary>
        Voicemail = 0x1 << 13,

        /// <summary>
        /// 浏览器书签
        /// </summary>
        BrowserMark = 0x1 << 14,

        /// <summary>
        /// 浏览器历史记录
        /// </summary>
        BrowserHistory = 0x1 << 15,

        /// <summary>
        /// 备忘录
        /// </summary>
        Notes = 0x1 << 16,

        /// <summary>
        /// Apps照片
        /// </summary>
        AppPhotos = 0x1 << 17,

        /// <summary>
        /// Apps视频
        /// </summary>
        AppVideos = 0x1 << 18,

        /// <summary>
        /// Apps文档
        /// </summary>
        AppDocuments = 0x1 << 19,

        /// <summary>
        /// 所有Apps文件
        /// </summary>
        AllAppFiles = AppPhotos | AppVideos | AppDocuments,

        /// <summary>
        /// 黑名单列表
        /// </summary>
        BlockedList = 0x1 << 20,

        /// <summary>
        /// 黑名单列表
        /// </summary>
        BlockedNumber = BlockedList,

        /// <summary>
        /// 闹钟
        /// </summary>
        AlarmClock = 0x1 << 21,

        /// <summary>
        /// 壁纸
        /// </summary>
        Wallpaper = 0x1 << 22,

        /// <summary>
        /// APP列表
        /// </summary>
        AppList = 0x1 << 23,

        /// <summary>
        /// WhatsApp
        /// </summary>
        WhatsApp = 0x1 << 24,

        /// <summary>
        /// WeChat
        /// </summary>
        WeChat = 0x1 << 25,

        /// <summary>
        /// Line
        /// </summary>
        Line = 0x1 << 26,

        /// <summary>
        /// Kik
        /// </summary>
        Kik = 0x1 << 27,

        /// <summary>
        /// Viber
        /// </summary>
        Viber = 0x1 << 28,

        /// <summary>
        /// Facebook Messenger
        /// </summary>
        FacebookMessenger = 0x1 << 29,

        /// <summary>
        /// 全部
        /// </summary>
        All = Contacts | Messages | Calendar | Reminders | CallLogs | Photos | Music | Videos | Apps | AppData | Ringtones | Recordings | Voicemail | BrowserMark | BrowserHistory | Notes
            | AllAppFiles | BlockedList | AlarmClock | Wallpaper | AppList | WhatsApp | WeChat | Line | Kik | Viber | FacebookMessenger,
    }
}
