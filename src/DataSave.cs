/*
 * The saved progress: for each weapon its camouflage, equipped parts and what is still locked.
 */
using System.Collections.Generic;

[System.Serializable]
public class DataSave
{
    public List<DataWeapon> weaponDataList;
}

[System.Serializable]
public class DataWeapon
{
    public int skins;
    public List<string> equipPart;
    public List<string> lockPart;
    public List<int> lockCamo;

    public DataWeapon(int skins, List<string> equipPart, List<string> lockPart, List<int> lockCamo)
    {
        this.skins = skins;
        this.equipPart = equipPart;
        this.lockPart = lockPart;
        this.lockCamo = lockCamo;
    }
}
