/*
 * Static colour helpers for teams. GetColor picks friendly or hostile colours relative to the
 * local client's team, and the GameObject overload first resolves a formation or spawn nexus to
 * its team. GetGUIStyle lazily builds and caches solid-colour GUI styles for bars.
 */
using UnityEngine;

public class ColorUtil {
    
    /// <summary>
    /// RGB values in the 0..1 range: a mostly blue friendly tone, a mostly red hostile tone, and an
    /// orange-yellow for morale.
    /// </summary>
    public static readonly Color friendlyTeam = new Color(0.117647061f, 0.3529412f, 1f);
    public static readonly Color hostileTeam = new Color(0.7450981f, 0.117647061f, 0.117647061f);
    public static readonly Color moraleColor = new Color(1f, 0.7647059f, 0.117647061f);
    
    public static Color ResultMyColor = Color.yellow;
    
    public static Color ResultMyTeam = Color.green;
    
    public static Color ResultMyEnemy = Color.red;
    
    /// <summary>
    /// Lazily created styles, each built once on first request and reused after that.
    /// </summary>
    private static GUIStyle hpBarStyle0;
    private static GUIStyle hpBarStyle1;
    private static GUIStyle hpBarStyle2;
    
    public static GUIStyle GetGUIStyle(TeamBaseEnum tbe) {
        // On the server the colour follows the team itself: Red gives red, Blue gives blue, and
        // any other value gives white.
        if(GameUtil.IsServer()) {
            if(tbe == TeamBaseEnum.Red) {
                if(hpBarStyle1 == null) {
                    hpBarStyle1 = ColorUtil.CreateStyleWithColor(Color.red);
                }
                return hpBarStyle1;
            }
            else if(tbe == TeamBaseEnum.Blue) {
                if(hpBarStyle2 == null) {
                    hpBarStyle2 = ColorUtil.CreateStyleWithColor(Color.blue);
                }
                return hpBarStyle2;
            }
            else {
                if(hpBarStyle0 == null) {
                    hpBarStyle0 = ColorUtil.CreateStyleWithColor(Color.white);
                }
                return hpBarStyle0;
            }
        
        }
        // On a client only the local team gets green; any other id logs three errors and gets the
        // red style.
        if(tbe == ClientManager.Singleton.TheTeamBaseId) {
            if(hpBarStyle1 == null) {
                hpBarStyle1 = ColorUtil.CreateStyleWithColor(Color.green);
            }
            return hpBarStyle1;
        }else {
            Debug.LogError("tbe != ClientManager.Singleton.TheTeamBaseId");
            Debug.LogError("tbe = "+ tbe);
            Debug.LogError("TheTeamBaseId = "+ ClientManager.Singleton.TheTeamBaseId);
            if(hpBarStyle2 == null) {
                hpBarStyle2 = ColorUtil.CreateStyleWithColor(Color.red);
            }
            return hpBarStyle2;
        }
    }
    
    /// <summary>
    /// A 1x1 texture set as the normal background gives a single flat colour wherever the style is
    /// drawn.
    /// </summary>
    private static GUIStyle CreateStyleWithColor(Color color) {
        GUIStyle gs = new GUIStyle();
        Texture2D tempTexture = new Texture2D(1,1);
        tempTexture.SetPixel(0, 0, color);
        tempTexture.Apply();
        gs.normal.background = tempTexture;
        return gs;
    }
    
    /// <summary>
    /// The text takes the given colour, over a flat grey background.
    /// </summary>
    public static GUIStyle CreateLabelStyleWithColor(Color color) {
        GUIStyle gs = new GUIStyle();
        gs.normal.textColor = color;
        Texture2D tempTexture = new Texture2D(1,1);
        tempTexture.SetPixel(0, 0, Color.grey);
        tempTexture.Apply();
        gs.normal.background = tempTexture;
        return gs;
    }
    
    public static Color GetColor(TeamBaseEnum tbe, ColorTarget ct = ColorTarget.General, bool myteam = false) {
        // Team None is always white, whatever the target.
        if(tbe == TeamBaseEnum.None) {
            return Color.white;
        }
        TeamBaseEnum thisId = ClientManager.Singleton.TheTeamBaseId;
        
        // With no local team set, Red is shown in the friendly colour and every other team in the
        // hostile colour.
        if(thisId == TeamBaseEnum.None) {
            if(tbe == TeamBaseEnum.Red) {
                return ColorUtil.friendlyTeam;
            }
            return ColorUtil.hostileTeam;
        }
        // The local team gets the friendly colour, or light cyan (0.5, 1, 1) for labels; any other
        // team gets the hostile colour, or pale pink (1, 0.78, 0.78) for labels.
        if(thisId == tbe) {
            if(ct == ColorTarget.Label) {
                return new Color(0.5f, 1, 1);
            }
            return ColorUtil.friendlyTeam;
        }
        if(ct == ColorTarget.Label) {
            return new Color(1, 0.78f, 0.78f);
        }
        return ColorUtil.hostileTeam;
    }
    
    /// <summary>
    /// Looks up the object's property configurator to find its team; an object that is neither a
    /// formation nor a spawn nexus is yellow.
    /// </summary>
    internal static Color GetColor(GameObject gameObj, ColorTarget ct = ColorTarget.General)
    {
        IPropertyConfigurator ipc = NetEntitySystem.Singleton.GetConfigurator(gameObj);
        FormationPropertyConfigurator fpc = ipc as FormationPropertyConfigurator;
        if(fpc != null) {
            
            Team team = fpc.TheFormation.GetTeam();
            if(team == null) {
                return GetColor(TeamBaseEnum.None, ColorTarget.General, false);
            }
            
            if(GameUtil.IsClient())
            {
                // On a client, a formation in the controlled list gets a yellow label; other
                // targets fall through to the team colour.
                if(ClientManager.Singleton.IsFormationInControlList(gameObj))
                {
                    if(ct == ColorTarget.Label) {
                        return Color.yellow;
                    }
                }
            }
            
            bool myteam = false;
            if(fpc.TheFormation.TheArmy == ClientManager.Singleton.ArmyInControl) {
                myteam = true;
            }
            return GetColor(team.TeamKey, ct, myteam);
        }
        
        SpawnNexusPropertyConfigurator snpc = ipc as SpawnNexusPropertyConfigurator;
        if(snpc != null)
        {
            Team team = snpc.TheTeam;
            if(team == null) {
                return GetColor(TeamBaseEnum.None, ColorTarget.General, false);
            }
            return GetColor(team.TeamKey, ct);
        }
        
        return Color.yellow;
    }

    /// <summary>
    /// Path start and end colours are both plain green.
    /// </summary>
    internal static Color GetPathColorStart ()
    {
        return Color.green;
    }

    internal static Color GetPathColorEnd ()
    {
        return Color.green;
    }

    /// <summary>
    /// Returns the fixed moraleColor.
    /// </summary>
    internal static Color GetMoralColor (float currMorale)
    {
        return moraleColor;
    }
}
