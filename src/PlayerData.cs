/*
 * Plain holder of integer player stats, each an auto-property with public get and set.
 */
using UnityEngine;


public class PlayerData
{
    //玩家血量
    public int hp { set; get; }
    public int energy { set; get; }
    public int gameProgress { set; get; }
    public int hight { set; get; }
    public int property { set; get; }
    public int inventory { set; get; }

}
