/*
 * Constants shared across the game. They cover StoredData keys and Resources path pieces, which
 * are joined as folder plus name, for example "Prefabs/UI/" + "00ModuleDialog". The rest are
 * colors, a date format, guild title string ids, the login check URL and the platform.
 */
using UnityEngine;

public class Consts
{
    // StoredData keys
    public const string Store_GuildChat = "GuildChat";
    public const string Store_UploadVoiceUrl = "UploadVoiceUrl";
    public const string Store_PayOrderUrl = "PayOrderUrl";
    public const string Store_GameServerHost = "GameServerHost";
    public const string Store_GameServerPort = "GameServerPort";
    public const string Store_ServerId = "ServerId";
    public const string Store_NickName = "NickName";
    public const string Store_LoginType = "LoginType";
    public const string Store_91_Uin = "91_Uin";
    public const string Store_91_CheckSum = "91_CheckSum";
    public const string Store_UC_Uin = "UC_Uin";
    public const string Store_GFan_Uid = "GFan_Uid";
    public const string Store_DJ_Uin = "DJ_Uin";
    public const string Store_PP_Uid = "PP_Uid";
    public const string Store_QQ_OPEN_ID = "QQ_OPEN_ID";
    public const string Store_GotProductInfo = "GotProductInfo";
    public const string Store_CanPush = "CanPush";
    public const string Store_DeviceToken = "DeviceToken";

    // Resources paths
    public const string ResPrefabPath = "Prefabs/Res/";
    public const string Res_16ChatList_Guild = "16ChatList_Guild";
    public const string EffectPrefabPath = "Prefabs/Effect/";
    public const string Effect_49voice_Ani = "49voice_Ani";
    public const string UIPrefabPath = "Prefabs/UI/";
    public const string UI_00ModuleDialog = "00ModuleDialog";
    public const string UI_RoleCompare = "RoleCompare";

    public const string DATE_SECOND = "yyyy-MM-dd HH:mm:ss";
    public static readonly Color CONDITION_RED = new Color(1f, 0f, 0f, 1f);
    public static readonly Color WORLD_CHAT_ORIGINAL_WHITE = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// uint.MaxValue, used as the guild id that means no guild.
    /// </summary>
    public const uint INVALID_GUILDID = 0xFFFFFFFF;
    // by guild title: member, vice leader, leader
    public static readonly string[] GuildPositionStringId = { "static.guild.member", "static.guild.viceLeader", "static.guild.leader" };

    /// <summary>
    /// A static field rather than a const, so BuildScene can set it from the command line.
    /// </summary>
    public static EN_PLATFORM PLATFORM = EN_PLATFORM.Platform_91;
    public const bool OPEN_91 = true;
    // the key that signs App Store pay orders; none is made here
    public const string APPSTORE_PAY_KEY = "";
    public static string LOGIN_SID_CHECK = "http://localhost:8080/uc/checksid?";

    // the frame of the avatar sprite for a gender and race
    public static int GetRoleAvatar(byte gender, byte race)
    {
        // Two frames per race, so race 3 with gender 1 gives frame 7; the bytes are promoted to
        // int, so even 255 and 255 give 765 without overflow.
        return race * 2 + gender;
    }
}
