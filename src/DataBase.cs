/*
 * The weapon parts: each part's sprite and price, set in the inspector. A part's name reads
 * mod_<slot>_<number>, and parts of one slot replace each other.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataBase : MonoBehaviour
{
    public enum partWeapon
    {
        mod_stock,
        mod_grip_01, mod_grip_02, mod_grip_03, mod_grip_04,
        mod_laser_01, mod_laser_02, mod_laser_03, mod_laser_04,
        mod_launcher_01,
        mod_scope_01, mod_scope_02, mod_scope_03, mod_scope_04,
        mod_suppressor_01, mod_suppressor_02, mod_suppressor_03, mod_suppressor_04,
    }

    [System.Serializable]
    public class PartSprite
    {
        public partWeapon part;
        public Sprite sprite;
    }

    [System.Serializable]
    public class PartCast
    {
        public partWeapon part;
        public int cast;
    }

    public List<PartSprite> partSpriteList;
    public List<PartCast> castList;
    public Dictionary<partWeapon, PartSprite> partDictinary;

    void Awake()
    {
        partDictinary = partSpriteList.ToDictionary(x => x.part);
    }
}
