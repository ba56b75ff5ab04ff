/*
 * The game's start and its shared references. Awake makes it the instance; Start loads the coins
 * and the weapons opened before, records each weapon's start poses and initialises the UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class Game : MonoBehaviour
{
    public static Game instance;

    public UI ui;
    public BuildMode buildMode;
    public FireMode fireMode;
    public DataBase db;
    public RxPopup rxPopup;
    public RxPopup rxPopupMoney;
    public List<Weapon> weaponList;
    public List<bool> openItemList;     // открытые в инспекторе; купленные берутся из PlayerPrefs
    public IntReactiveProperty COIN;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        COIN.Value = PlayerPrefs.GetInt("coin", COIN.Value);
        for (int i = 0; i < openItemList.Count; i++)
        {
            if (PlayerPrefs.GetInt("item" + i, 0) == 1)
                openItemList[i] = true;
        }

        foreach (var weapon in weaponList)
        {
            weapon.init();
        }
        ui.init();
    }
}
