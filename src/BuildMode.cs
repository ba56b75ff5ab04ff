/*
 * Runs the weapon customization screen. On enable it loads per-weapon save data from PlayerPrefs
 * (or builds defaults), shows only the chosen weapon with its skin and equipped parts, and wires
 * the flip and slow-motion buttons. Camouflage and part buttons either apply an unlocked choice or
 * open a shared purchase popup, whose OK handler is rebound through disposableAds each time.
 * Equipped parts are stored as strings and parsed back into the partWeapon enum to toggle child
 * objects of the same name under the weapon. ShowProgress redraws after each change, and the data
 * is saved on disable and on application pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using RaceGames;
using UniRx;
using System.Linq;

public class BuildMode : MonoBehaviour
{
	public Game game;

	[Header("UI")]
	#region Переменные UI

	public Transform camoPadTrans;
	/// <summary>
	/// Position in this list is the skin index: ShowCamo marks entry i as selected when skins == i
	/// and as locked when lockCamo contains i.
	/// </summary>
	public List<Item> camoItemList;
	public Transform partPadTrans;
	public Transform partContentPadTrans;
	public GameObject downBtnPadObj;
	public GameObject leftBtnPadObj;
	/// <summary>
	/// Used both as Time.timeScale and as AudioSource pitch while slow motion is on; 1 restores
	/// normal speed.
	/// </summary>
	public float slowK = 0.3f;
	public Text coinText;
	public Button leftPartBtn;
	public Button rightPartBtn;
	public Button leftCamoBtn;
	public Button rightCamoBtn;
	public Scrollbar scrollCamo;
	public Scrollbar scrollPart;
	public Transform contentCamoTrans;
	public Transform contentPartTrans;
	#endregion

	[Header("Ресурсы")]
	#region Переменные ресурсов

	public List<Sprite> leftRightSpriteList;
	#endregion

	[Header("Префабы")]
	#region Переменные префабов

	public GameObject itemPrefab;
	#endregion

	[Header("Настройки")]
	#region Переменные настроек

	public List<Weapon.SetPart> startSetPartList;
	#endregion

	[Header("Параметры")]
	#region Переменные параметров

	public List<Weapon.SetPart> setPartList;
	/// <summary>
	/// Rebuilt by creatItem: first one stock entry per startSetPartList element, then one entry per
	/// weapon part, so Item names can be matched against equipPart strings.
	/// </summary>
	public List<Item> itemList;
	/// <summary>
	/// Index into both game.weaponList and dataSave.weaponDataList, so the two lists must line up
	/// by position.
	/// </summary>
	int weaponNum;
	Weapon weapon;
	public int choosePartNum;

	public DataSave dataSave;
	#endregion

	[Header("Новое")]
	#region Переменные 2.0

	public Transform gunTrans;
	#endregion

	/// <summary>
	/// Holds the current OK-button subscription of the purchase popup; it is cleared before each
	/// new binding so that one press runs only the latest action.
	/// </summary>
	CompositeDisposable disposableAds;
	CompositeDisposable disposableAds2;

	private void OnEnable()
	{
		// StartSet runs after a 0.01 s Invoke delay on every enable, so data and UI are reloaded
		// each time the screen opens, not only once.
		Invoke("StartSet", 0.01f);
	}

	private void OnDisable()
	{
		//сохранения при дизейбле
		SaveProgress(dataSave);
	}

	/// <summary>
	/// Loads save data and shows only the selected weapon, then binds the flip and slow buttons for
	/// as long as this object stays enabled.
	/// </summary>
	public void StartSet()
	{
		#region Загрузка оружия и данных, UI

		weaponNum = game.ui.chooseItem;
		weapon = game.weaponList[weaponNum];
		dataSave = PlayerPrefs.HasKey("data") ? LoadProgress() : FirstLaunchProgress(); //загрузка и первоначальные данные

		camoPadTrans.gameObject.SetActive(false);
		partPadTrans.gameObject.SetActive(false);
		downBtnPadObj.SetActive(true);
		leftBtnPadObj.SetActive(true);

		// Hides the parent object of every weapon, then re-enables only the selected weapon's
		// parent.
		foreach (var item in game.weaponList)
		{
			item.transform.parent.gameObject.SetActive(false);
		}
		weapon.transform.parent.gameObject.SetActive(true);
		ShowProgress();     // после включения оружия, иначе камуфляж не находит его CamoItem

		if (weapon.magTrans != null)
		{
			// Puts the magazine back at startMagPosition each time the screen opens.
			weapon.magTrans.localPosition = weapon.startMagPosition;
		}
		#endregion

		#region Переворот оружия

		// Flip state 0 gives 0° and state 1 gives 180° around Y. SetUpdate(true) makes the tween
		// ignore timeScale, so it still takes 0.3 s in slow motion. TakeUntilDisable ends the
		// subscription on disable, so re-enabling does not stack subscriptions.
		VButton.GetButton("flip").state.TakeUntilDisable(this.gameObject).Subscribe(x =>
		{
			gunTrans.DORotate(Vector3.up * (180 * x), 0.3f).SetUpdate(true);
		});

		// Starts unflipped on every open.
		VButton.GetButton("flip").state.Value = 0;
		#endregion

		#region Слоумо

		// While slow_open is 0, a click shows an ad popup and unlocks slow motion only after its
		// OK event; once unlocked, a click toggles the state between 0 and 1.
		VButton.onClick.Where(x => x.nameObject == "slow").TakeUntilDisable(this.gameObject).Subscribe(x =>
		{
			if (PlayerPrefs.GetInt("slow_open", 0) == 0)
			{
				VAdsPopup.Init(4, 0, 0, 0);
				VAdsPopup.eventOk.Take(1).Subscribe(_ => {
					PlayerPrefs.SetInt("slow_open", 1);
					VButton.GetButton("slow").state.Value = 1;
				}).AddTo(VAdsPopup.disPopup);
			}
			else
				VButton.GetButton("slow").state.Value = VButton.GetButton("slow").state.Value == 1 ? 0 : 1;
		});
		// State 1 slows everything; states 0 and 2 both restore 1, and state 2 also shows the lock
		// icon. With slowK 0.3, state 1 sets timeScale and the pitch of every AudioSource except
		// the two named clips to 0.3.
		VButton.GetButton("slow").state.TakeUntilDisable(this.gameObject).Subscribe(x =>
		{
			Time.timeScale = (x == 1) ? slowK : 1;
			// FindObjectsOfTypeAll also returns inactive sources, so those get the new pitch too.
			AudioSource[] auds = Resources.FindObjectsOfTypeAll<AudioSource>();

			foreach (var item in auds)
			{			
				if (item.name != "menu_slowmo_01" && item.name != VSound.TAP_CLIP_NAME)
					item.pitch = (x == 1) ? slowK : 1;
			}

			VLab.findChildObj(VButton.GetButton("slow").transform, "lock").SetActive((VButton.GetButton("slow").state.Value == 2) ? true : false);
		});

		// Sets state 0 if slow motion is unlocked, otherwise 2; assigning the value fires the
		// subscription above and resets timeScale.
		VButton.GetButton("slow").state.Value = PlayerPrefs.GetInt("slow_open", 0) != 0 ? 0 : 2;
		#endregion 
	}

	private void Start()
	{
		disposableAds = new CompositeDisposable();
		disposableAds2 = new CompositeDisposable();

		// Each change of the coin balance updates the label and mirrors the value into the
		// PlayerPrefs key coin; AddTo(this) ends the subscription when this component is
		// destroyed.
		Game.instance.COIN.Subscribe(x =>
		{
			coinText.text = x.ToString();
			PlayerPrefs.SetInt("coin", x);
		}).AddTo(this);
	}

	/// <summary>
	/// Price of the item behind the current popup. Callers set it before ShowPopup, which compares
	/// it with the balance and computes the shortfall.
	/// </summary>
	int selectedCast;

	#region Всплывающее окно (Меню Билдов)

	/// <summary>
	/// t 0 is a purchase confirmation whose OK action the caller binds after this call, t 1 offers
	/// 300 coins, and t 2 binds OK to getReward. For t other than 1, the text depends on system
	/// language and on whether COIN covers selectedCast. Example: 200 coins against a 500 price
	/// gives a shortfall of 300 in the Russian text.
	/// </summary>
	public void ShowPopup(int t)
	{
		// Drops any previous OK handler first, so a caller that binds its own handler must do so
		// after this call.
		disposableAds.Clear();

		if (t != 1)
		{
			if (Application.systemLanguage == SystemLanguage.Russian)
			{
				if (Game.instance.COIN.Value >= selectedCast)
				{
					game.rxPopupMoney.message2Text.text = "Купить выбранный элемент?";
					game.rxPopupMoney.okBtn2.gameObject.SetActive(true);
				}
				else
				{
					game.rxPopupMoney.message2Text.text = "Для покупки элемента не хватает " + (selectedCast - Game.instance.COIN.Value) + ".\nПосмотреть рекламу и получить 300 монет?";
					game.rxPopupMoney.okBtn2.gameObject.SetActive(true);
				}
			}
			else if (Game.instance.COIN.Value >= selectedCast)
			{
				game.rxPopupMoney.message2Text.text = "是否确定解锁该部件?";
				game.rxPopupMoney.okBtn2.gameObject.SetActive(true);
			}
			else
			{
				game.rxPopupMoney.message2Text.text = "金币不足!";
			}
		}
		if (t == 1)
		{
			Game.instance.ui.clickSnd.Play();

			game.rxPopupMoney.okBtn2.OnClickAsObservable().Subscribe(_ =>
			{
				Debug.Log("test 2");
				getReward();

			}).AddTo(disposableAds);

			if (Application.systemLanguage == SystemLanguage.Russian)
			{
				game.rxPopupMoney.message2Text.text = "Посмотреть рекламу и получить 300 монет?";
			}
			else
			{
				game.rxPopupMoney.message2Text.text = "观看视频获取300金币?";
			}
			game.rxPopupMoney.okBtn2.gameObject.SetActive(true);
		}
		if (t == 2)
		{
			game.rxPopupMoney.okBtn2.OnClickAsObservable().Subscribe(_ =>
			{
				Debug.Log("test");
				getReward();

			}).AddTo(disposableAds);
		}
		game.rxPopupMoney.gameObject.SetActive(true);
		Constant.GetInstance.changeState(0);
	}

	/// <summary>
	/// Closes the popup and adds 300 coins; the COIN subscription from Start then refreshes the
	/// label and stores the balance.
	/// </summary>
	public void getReward()
	{
		game.rxPopupMoney.gameObject.SetActive(false);
		Game.instance.COIN.Value += 300;
	}
	#endregion

	/// <summary>
	/// t 0 scrolls the camouflage row, any other value the part row. Example: with 15 camo children
	/// the step is 1/(15-5)*5 = 0.5 of the bar; Scrollbar clamps the value to 0..1.
	/// </summary>
	public void btnLeft(int t)
	{
		Debug.Log("btnLeft");
		game.ui.clickSnd.Play();
		//camoStr
		if (t == 0)
		{
			scrollCamo.value -= 1f / (contentCamoTrans.childCount - 5) * 5f;
		}
		//partStr
		else
		{
			scrollPart.value -= (1f / (contentPartTrans.childCount - 6)) * 5f;
		}
	}

	/// <summary>
	/// Mirror of btnLeft, moving the same step toward 1.
	/// </summary>
	public void btnRight(int t)
	{
		game.ui.clickSnd.Play();
		//camoStr
		if (t == 0)
		{
			scrollCamo.value += 1f / (contentCamoTrans.childCount - 5) * 5f;
		}
		//partStr
		else
		{
			scrollPart.value += (1f / (contentPartTrans.childCount - 6)) * 5f;
		}
	}

	/// <summary>
	/// t 1 refreshes the part row arrows, any other value the camo row. At exactly 0.01 the left
	/// button stays interactable but shows sprite 0, because the sprite test uses a strict
	/// comparison.
	/// </summary>
	public void changeScroll(int t)
	{
		if (t == 1)//часть
		{
			leftPartBtn.interactable = scrollPart.value >= 0.01f;
			leftPartBtn.image.sprite = scrollPart.value > 0.01f ? leftRightSpriteList[1] : leftRightSpriteList[0];
			rightPartBtn.interactable = scrollPart.value <= 0.99f;
			rightPartBtn.image.sprite = scrollPart.value < 0.99f ? leftRightSpriteList[3] : leftRightSpriteList[2];
		}
		else//камо
		{
			leftCamoBtn.interactable = scrollCamo.value >= 0.01f;
			leftCamoBtn.image.sprite = scrollCamo.value > 0.01f ? leftRightSpriteList[1] : leftRightSpriteList[0];
			rightCamoBtn.interactable = scrollCamo.value <= 0.99f;
			rightCamoBtn.image.sprite = scrollCamo.value < 0.99f ? leftRightSpriteList[3] : leftRightSpriteList[2];
		}
	}

	#region Строка камуфляжа

	/// <summary>
	/// num is a skin index. A skin not in lockCamo is applied at once. A locked skin with 500 or
	/// more coins opens a confirmation whose OK deducts 500 and removes the lock but does not
	/// select the skin; otherwise the popup opens in mode 2. ShowCamo runs at the end in every
	/// case.
	/// </summary>
	public void camoBtnClick(int num)
	{
		if (dataSave.weaponDataList[weaponNum].lockCamo.All(x => x != num))
		{
			dataSave.weaponDataList[weaponNum].skins = num;
			game.ui.clickCamoSnd.Play();
		}
		else if (Game.instance.COIN.Value >= 500)
		{
			Game.instance.ui.clickSnd.Play();
			disposableAds.Clear();
			game.rxPopupMoney.okBtn2.gameObject.SetActive(true);
			game.rxPopupMoney.gameObject.SetActive(true);
			selectedCast = 500;
			ShowPopup(0);

			game.rxPopupMoney.okBtn2.OnClickAsObservable().Subscribe(_ =>
			{
				Game.instance.COIN.Value -= 500;
				game.rxPopupMoney.gameObject.SetActive(false);
				dataSave.weaponDataList[weaponNum].lockCamo.Remove(num);
				ShowCamo();

				game.ui.clickSnd.Play();

			}).AddTo(disposableAds);
		}
		else
		{
			game.rxPopupMoney.okBtn2.gameObject.SetActive(false);
			game.ui.clickSnd.Play();
			selectedCast = 500;
			ShowPopup(2);
		}
		ShowCamo();

	}

	/// <summary>
	/// Updates the picker's selection frame and lock icon, then sets every CamoItem sprite under
	/// the weapon to camo[skins]. Each CamoItem's camo list therefore needs an entry for every skin
	/// index.
	/// </summary>
	void ShowCamo()
	{
		for (int i = 0; i < camoItemList.Count; i++)
		{
			Item item = camoItemList[i];
			item.selectedImage.enabled = (dataSave.weaponDataList[weaponNum].skins == i);
			item.lockImage.enabled = (dataSave.weaponDataList[weaponNum].lockCamo.Any(x => x == i));
			item.lockImage.transform.GetChild(0).gameObject.SetActive(dataSave.weaponDataList[weaponNum].lockCamo.Any(x => x == i));

		}
		CamoItem[] camoObjList = weapon.transform.GetComponentsInChildren<CamoItem>();
		foreach (var item in camoObjList)
		{
			SpriteRenderer sr = item.GetComponent<SpriteRenderer>();
			sr.sprite = item.camo[dataSave.weaponDataList[weaponNum].skins];
		}
	}
	#endregion

	#region кнопки

	/// <summary>
	/// Rebuilds the part row before opening its panel; also called after a purchase to refresh the
	/// lock marks.
	/// </summary>
	public void partShowBtn()
	{
		game.ui.clickSnd.Play();
		creatItem();
		partPadTrans.gameObject.SetActive(true);
		downBtnPadObj.SetActive(false);
		leftBtnPadObj.SetActive(false);
	}

	public void camoShowBtn()
	{
		game.ui.clickSnd.Play();
		camoPadTrans.gameObject.SetActive(true);
		downBtnPadObj.SetActive(false);
		leftBtnPadObj.SetActive(false);
	}

	public void backPartBtn()
	{
		game.ui.clickBackSnd.Play();
		scrollPart.value = 0;
		partPadTrans.gameObject.SetActive(false);
		downBtnPadObj.SetActive(true);
		leftBtnPadObj.SetActive(true);
		// Turning fireMode off and on makes Unity run its OnDisable and then OnEnable with the new
		// part set.
		game.fireMode.gameObject.SetActive(false);
		game.fireMode.gameObject.SetActive(true);
	}

	public void backCamoBtn()
	{
		game.ui.clickBackSnd.Play();
		// Each reopen of the camo row starts from the left end.
		scrollCamo.value = 0;
		camoPadTrans.gameObject.SetActive(false);
		downBtnPadObj.SetActive(true);
		leftBtnPadObj.SetActive(true);
	}
	#endregion

	#region Строка модов
	// кнопки, изображения
	public void creatItem()
	{
		// Destroys the previous buttons first, so repeated opens do not pile up items.
		foreach (var item in itemList)
		{
			Destroy(item.gameObject);
		}
		itemList.Clear();
		// The scroll position is kept across the rebuild and restored at the end.
		float _scrollValue = scrollPart.value;
		// Stock entries come first and are all named mod_stock; clicking one clears every equipped
		// part.
		for (int i = 0; i < startSetPartList.Count; i++)
		{
			GameObject _itemObj = Instantiate(itemPrefab);
			_itemObj.transform.SetParent(partContentPadTrans);
			_itemObj.transform.localScale = Vector3.one;
			_itemObj.transform.localPosition = Vector3.zero;
			_itemObj.name = "Item_" + i;
			Item _item = _itemObj.GetComponent<Item>();

			_item.itemBtn.image.sprite = game.db.partDictinary[startSetPartList[i].namePart].sprite;
			_item.text.text = string.Empty;
			_item.itemBtn.OnClickAsObservable().Subscribe(_ =>
			{
				dataSave.weaponDataList[weaponNum].equipPart.Clear();
				ShowProgress();
				game.ui.clickPartSnd.Play();
			}).AddTo(_itemObj);

			_item.name = "mod_stock";

			_item.selectedImage.enabled = false;

			itemList.Add(_item);
		}
		// Copy of weapon.partList; index i here maps to itemList[i + startSetPartList.Count].
		setPartList = new List<Weapon.SetPart>(weapon.partList);

		for (int i = 0; i < setPartList.Count; i++)
		{
			GameObject _itemObj = Instantiate(itemPrefab);
			_itemObj.transform.SetParent(partContentPadTrans);
			_itemObj.transform.localScale = Vector3.one;
			_itemObj.transform.localPosition = Vector3.zero;
			_itemObj.name = "Item_" + i;

			Item _item = _itemObj.GetComponent<Item>();
			_item.itemBtn.image.sprite = game.db.partDictinary[setPartList[i].namePart].sprite;
			_item.text.text = string.Empty;
			_item.name = setPartList[i].namePart.ToString();

			itemList.Add(_item);
			// A part shows its lock only while it is flagged isLock and its name is still in
			// lockPart; the lock icon's first child shows the castList price.
			itemList[i + startSetPartList.Count].lockImage.enabled = (setPartList[i].isLock && dataSave.weaponDataList[weaponNum].lockPart.Any(x => x.Equals(setPartList[i].namePart.ToString())));
			itemList[i + startSetPartList.Count].lockImage.transform.GetChild(0).gameObject.SetActive(setPartList[i].isLock && dataSave.weaponDataList[weaponNum].lockPart.Any(x => x.Equals(setPartList[i].namePart.ToString())));

			itemList[i + startSetPartList.Count].lockImage.transform.GetChild(0).GetComponent<Text>().text = game.db.castList.FirstOrDefault(x => x.part == setPartList[i].namePart).cast.ToString();
			// Copy of i, so each click handler captures its own index instead of the shared loop
			// variable.
			int ii = i;

			_item.itemBtn.OnClickAsObservable().Subscribe(_ =>
			{
				// Same three paths as camoBtnClick. An unlocked part toggles through addDataPart
				// and restarts fireMode. An affordable locked part opens a confirmation whose OK
				// pays the price, removes the lock and rebuilds the row. Otherwise the popup opens
				// in mode 2.
				if (!setPartList[ii].isLock || !dataSave.weaponDataList[weaponNum].lockPart.Any(x => x.Equals(setPartList[ii].namePart.ToString())))
				{
					addDataPart(setPartList[ii].namePart.ToString());
					game.fireMode.gameObject.SetActive(false);
					game.fireMode.gameObject.SetActive(true);
					game.ui.clickPartSnd.Play();
				}
				else if (Game.instance.COIN.Value >= game.db.castList.FirstOrDefault(x => x.part == setPartList[ii].namePart).cast)
				{
					disposableAds.Clear();
					game.rxPopupMoney.okBtn2.gameObject.SetActive(true);
					game.rxPopupMoney.gameObject.SetActive(true);

					selectedCast = game.db.castList.FirstOrDefault(x => x.part == setPartList[ii].namePart).cast;
					ShowPopup(0);

					game.rxPopupMoney.okBtn2.OnClickAsObservable().Subscribe(__ =>
					{
						Game.instance.COIN.Value -= game.db.castList.FirstOrDefault(x => x.part == setPartList[ii].namePart).cast;
						game.rxPopupMoney.gameObject.SetActive(false);
						dataSave.weaponDataList[weaponNum].lockPart.Remove(setPartList[ii].namePart.ToString());

						partShowBtn();
						game.ui.clickSnd.Play();

					}).AddTo(disposableAds);
				}
				else
				{
					game.rxPopupMoney.okBtn2.gameObject.SetActive(false);
					game.ui.clickSnd.Play();

					selectedCast = game.db.castList.FirstOrDefault(x => x.part == setPartList[ii].namePart).cast;
					ShowPopup(2);
				}

			}).AddTo(_itemObj);

			_item.selectedImage.enabled = false;

			if (setPartList[i].isLock && dataSave.weaponDataList[weaponNum].lockPart.Any(x => x.Equals(setPartList[i].namePart.ToString())))
			{
				selectedItemSprite(setPartList[i].namePart.ToString(), 0);
			}
		}

		scrollPart.value = _scrollValue;

		// Final pass sets each selection frame by matching the item's name against equipPart.
		foreach (var item in itemList)
		{
			item.selectedImage.enabled = dataSave.weaponDataList[weaponNum].equipPart.Any(x => x.Equals(item.name));
		}
	}
	#endregion

	/// <summary>
	/// Toggles a part. Names must contain '_', and the second field is the slot. Equipping removes
	/// any part in the same slot or rejected by proverkaMod, then adds the new name. Example: with
	/// mod_grip_01 equipped, adding mod_launcher_02 removes the grip.
	/// </summary>
	private void addDataPart(string name)
	{
		if (dataSave.weaponDataList[weaponNum].equipPart.Any(x => x == name))
		{
			dataSave.weaponDataList[weaponNum].equipPart.Remove(name);
		}
		else
		{
			// Iterates a copy because items are removed from equipPart inside the loop.
			List<string> tmpEquipSave = new List<string>(dataSave.weaponDataList[weaponNum].equipPart);

			foreach (var item in tmpEquipSave)
			{
				//удаляем все что стоит там же или нельзя юзать вместе
				if (name.Split('_')[1] == item.Split('_')[1] || proverkaMod(name, item))
				{
					dataSave.weaponDataList[weaponNum].equipPart.Remove(item);
				}
			}
			dataSave.weaponDataList[weaponNum].equipPart.Add(name);
		}
		ShowProgress();
	}

	/// <summary>
	/// Symmetric check: the grip and launcher slots exclude each other, and any laser excludes
	/// mod_grip_04 only.
	/// </summary>
	private bool proverkaMod(string a, string b)
	{
		return (((a.Split('_')[1] == "grip") && (b.Split('_')[1] == "launcher")) ||
			((b.Split('_')[1] == "grip") && (a.Split('_')[1] == "launcher")) ||
			((a.Split('_')[1] == "laser") && (b == "mod_grip_04")) ||
			((b.Split('_')[1] == "laser") && (a == "mod_grip_04")));
	}

	public void setupPart(DataBase.partWeapon part, bool isActive = true)
	{
		string _nameobj = part.ToString();
		// The enum value's name must equal a child object's name under the weapon; if no match is
		// found, nothing changes.
		GameObject _obj = VFindGameObject(weapon.transform, _nameobj);
		if (_obj != null)
		{
			_obj.gameObject.SetActive(isActive);
		}
	}

	/// поиск объекта из дочерних - только погуще
	public GameObject VFindGameObject(Transform trans, string name)
	{
		GameObject _nullobj = null;

		// Depth-first: each child is compared before its subtree is searched, and the first match
		// in that order wins.
		for (int i = 0, count = trans.childCount; i < count; i++)
		{
			if (trans.GetChild(i).name == name)
			{
				return trans.GetChild(i).gameObject;
			}
			else if(trans.GetChild(i).childCount > 0)
			{
				_nullobj = VFindGameObject(trans.GetChild(i), name);
				if(_nullobj != null)
				{
					return _nullobj;
				}
			}
		}
		return _nullobj;
	}

	private void selectedItemSprite(string name, int mode = -1)
	{
		if (itemList.Count == 0)
			return;
		Item _item = itemList.FirstOrDefault(x => x.name.Equals(name));
		if (_item == null)
			return;

		// Any mode of 0 or more turns the frame on, except for mod_stock; the default -1 turns it
		// off.
		_item.selectedImage.enabled = (mode >= 0 && name != "mod_stock") ? true : false;
	}

	/// <summary>
	/// дизейбл ВСЕХ модов оружия и бейдж
	/// </summary>
	public void hideAllParts()
	{
		foreach (var item in itemList)
		{
			item.selectedImage.enabled = false;
		}
		// Deactivates every part object listed for the weapon; ShowProgress then reactivates the
		// equipped ones.
		for (int i = 0; i < weapon.partList.Count; i++)
		{
			setupPart(weapon.partList[i].namePart, false);
		}
	}

	/// <summary>
	/// отключить все моды, отобразить камуфляж
	/// </summary>
	public void ShowProgress()
	{
		// Starting from everything hidden makes removed parts disappear before the equipped ones
		// are turned back on.
		hideAllParts();
		ShowCamo();

		if (dataSave.weaponDataList[weaponNum].equipPart.Count > 0)
		{
			foreach (var part in dataSave.weaponDataList[weaponNum].equipPart)
			{
				//вкл только для тех, что вдоступе
				setupPart(stringToPart(part), true);
				Item _item = itemList.FirstOrDefault(x => x.name == part);
				if (_item != null)
				{
					_item.selectedImage.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Builds one DataWeapon per weapon, in weaponList order, from 0, an empty list, the isLock
	/// part names and each index c with lockCamoList[c] true. Example: lockCamoList
	/// [false,true,true] gives [1,2]. The result is saved immediately.
	/// </summary>
	public DataSave FirstLaunchProgress()
	{
		DataSave data = new DataSave();
		data.weaponDataList = new List<DataWeapon>();

		for (int i = 0; i < game.weaponList.Count; i++)
		{
			List<string> tmpListPart = new List<string>();
			foreach (var part in game.weaponList[i].partList)
			{
				if (part.isLock)
					tmpListPart.Add(part.namePart.ToString());
			}

			List<int> tmpListCamo = new List<int>();
			for (int c = 0; c < game.weaponList[i].lockCamoList.Count; c++)
			{
				if (game.weaponList[i].lockCamoList[c])
					tmpListCamo.Add(c);
			}

			data.weaponDataList.Add(new DataWeapon(0, new List<string>(), tmpListPart, tmpListCamo));
		}

		PlayerPrefsSerializer.Save("data", data);
		return data;
	}

	/// <summary>
	/// Загрузка локальных данных, применение и дополнение конфига
	/// </summary>
	public DataSave LoadProgress()
	{
		// Saves made when fewer weapons existed get default entries appended for the new indexes
		// only. Example: 3 saved and 5 weapons adds indexes 3 and 4. The result is saved, then
		// read back before returning.
		DataSave sd = (DataSave)PlayerPrefsSerializer.Load("data");
		if (sd.weaponDataList.Count < game.weaponList.Count)//если добавилось оружие в игре
		{
			for (int i = sd.weaponDataList.Count; i < game.weaponList.Count; i++)
			{
				List<string> tmpListPart = new List<string>();
				foreach (var part in game.weaponList[i].partList)
				{
					if (part.isLock)
						tmpListPart.Add(part.namePart.ToString());
				}

				List<int> tmpListCamo = new List<int>();
				for (int c = 0; c < game.weaponList[i].lockCamoList.Count; c++)
				{
					if (game.weaponList[i].lockCamoList[c])
						tmpListCamo.Add(c);
				}

				sd.weaponDataList.Add(new DataWeapon(0, new List<string>(), tmpListPart, tmpListCamo));
			}
			PlayerPrefsSerializer.Save("data", sd);
		}
		return (DataSave)PlayerPrefsSerializer.Load("data");
	}

	public void SaveProgress(DataSave ds)
	{
		PlayerPrefsSerializer.Save("data", ds);
	}

	void OnApplicationPause()
	{
		// Saves on pause as well as on disable.
		SaveProgress(dataSave);
	}

	public DataBase.partWeapon stringToPart(string nm)
	{
		// Enum.Parse here is case-sensitive and throws ArgumentException for names not in the
		// enum.
		return (DataBase.partWeapon)System.Enum.Parse(typeof(DataBase.partWeapon), nm);
	}
}
