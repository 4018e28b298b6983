/*
 * Holds RoleCompare panels registered by role id. When GMNetManager hands over a player's info,
 * that role's panel is removed from the map and its name and level texts are filled. Each
 * registration is filled at most once, and info for an unregistered role is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

// The views of other players (RoleCompare), filled when the player's info comes.
public class OtherPlayerMgr
{
    private static OtherPlayerMgr instance;
    /// <summary>
    /// Loaded when the instance is first made, which needs Resources to be ready by then.
    /// </summary>
    public GameObject roleComparePrefab = Resources.Load(Consts.UIPrefabPath + Consts.UI_RoleCompare) as GameObject;
    private Dictionary<uint, GameObject> panels = new Dictionary<uint, GameObject>();

    public static OtherPlayerMgr Instance()
    {
        if (instance == null)
        {
            instance = new OtherPlayerMgr();
        }
        return instance;
    }

    public void AddOtherPanel(uint roleId, GameObject panel)
    {
        panels[roleId] = panel;
    }

    public void OnPlayerBaseInfoRecv(SPlayerBaseInfo info)
    {
        GameObject panel;
        if (!panels.TryGetValue(info.stInfo.dwRoleId, out panel))
        {
            return;
        }
        panels.Remove(info.stInfo.dwRoleId);
        // A panel destroyed while waiting tests false and is skipped, but its entry is still
        // removed.
        if (panel)
        {
            SpriteLink link = panel.GetComponent<SpriteLink>();
            // szName is a byte array converted through Utility.BytesToString.
            LanguageManager.Instance().SetSpriteText(link.GetSpriteText("name"), Utility.BytesToString(info.stInfo.szName));
            link.GetSpriteText("level").Text = string.Empty + info.stInfo.wLevel;
        }
    }
}
