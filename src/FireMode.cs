/*
 * Runs the firing screen for the weapon the UI has chosen. Shortly after enable it picks that
 * weapon from the game's list and maps its index to a firing category. It shows only that weapon
 * and scans its attached parts to set the silencer, scope, launcher, laser and light state. Press
 * and release handlers schedule Shot through short timers; Shot spends a round from the reactive
 * ammo count, awards coins, plays tweened recoil, ejects a physics shell and plays a sound. When
 * the count reaches zero, its subscription calls btnReload, which blocks firing through isReady
 * until a category-specific timer sequence refills the weapon.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class FireMode : MonoBehaviour
{
	/// <summary>
	/// Category derived from the weapon index in StartSet; it selects recoil timing, the reload
	/// sequence, the shell model and the ejection force.
	/// </summary>
	private enum weaponType
	{
		pistol,
		revolver,
		auto,
		rifle,
		snip,
		gran
	}

	public Game game;

	/// <summary>
	/// Cleared for the length of a reload; Shot returns at once while it is false.
	/// </summary>
	public bool isReady = true;

	/// <summary>
	/// Blocks btnLauncher for 0.4 s after each launch.
	/// </summary>
	public bool isReadyLaunch = true;

	/// <summary>
	/// Cleared by every shot and restored after weapon.timeShot; only the non-auto path in
	/// btnDownShot reads it.
	/// </summary>
	public bool isCanShot = true;

	[Header("UI")]
	public Button reloadBtn;

	public Button lightBtn;

	public Button laserBtn;

	public Button screenBtn;

	public Button launcherBtn;

	public Text ammoText;

	public Text ammoAllText;

	[Header("Ресурсы")]
	public List<Sprite> lightSprite;

	public List<Sprite> laserSprite;

	public GameObject bulletPrefab;

	public List<AudioSource> suppressorSoundList;

	/// <summary>
	/// Zero-based index of the active suppressor found by checkSilence; it picks a pair of clips,
	/// e.g. index 2 uses entries 4 and 5.
	/// </summary>
	public int numSuppressor = 0;

	public AudioSource launcherSound;

	public AudioSource launcherReloadSound;

	[Header("Параметры")]
	public BoolReactiveProperty isLaser;

	public BoolReactiveProperty isLight;

	/// <summary>
	/// Rounds left; Start mirrors it into ammoText and schedules a reload when it drops to zero or
	/// below.
	/// </summary>
	public IntReactiveProperty ammoCurrent;

	public bool isSilencer;

	public bool isScope;

	public bool isLauncher;

	private int weaponNum;

	private weaponType type;

	private Weapon weapon;

	/// <summary>
	/// True while auto fire is held; the firing interval stops at its first tick after this turns
	/// false.
	/// </summary>
	private bool isPressedScreenBtn;

	/// <summary>
	/// Timers added here are cleared in OnDisable, cancelling pending reload and launcher steps.
	/// </summary>
	private CompositeDisposable disposable;

	/// <summary>
	/// Holds only the auto-fire interval and is cleared before a new one starts, so at most one
	/// interval runs.
	/// </summary>
	private CompositeDisposable disposable2;

	/// <summary>
	/// Beam objects shown or hidden by the isLaser and isLight subscriptions; the check methods
	/// assign them.
	/// </summary>
	private GameObject laserPartObj;

	private GameObject lightPartObj;

	private GameObject launcherPartObj;

	private void OnEnable()
	{
		disposable = new CompositeDisposable();
		disposable2 = new CompositeDisposable();
		Invoke("StartSet", 0.015f);
	}

	private void OnDisable()
	{
		// Silences every AudioSource in the scene except the back-click sound.
		disposable.Clear();
		foreach (AudioSource audioSource in Object.FindObjectsOfType<AudioSource>())
		{
			if (audioSource != game.ui.clickBackSnd)
			{
				audioSource.Stop();
			}
		}
		isPressedScreenBtn = false;
	}

	private void StartSet()
	{
		// game is assigned here, so members that use it are only usable after this delayed call.
		game = Game.instance;
		weaponNum = game.ui.chooseItem;
		weapon = game.weaponList[weaponNum];
		ammoAllText.text = weapon.ammo.ToString();
		// Index mapping: 0–11 except 6 and 7 is pistol, 6–7 revolver, 12–19 and 26–29 auto, 20
		// snip, 21 gran, 22–25 rifle; indices outside these keep the previous type.
		if (weaponNum < 12 && weaponNum != 6 && weaponNum != 7)
		{
			type = weaponType.pistol;
		}
		if (weaponNum == 6 || weaponNum == 7)
		{
			type = weaponType.revolver;
		}
		if ((weaponNum < 20 && weaponNum > 11) || (weaponNum < 30 && weaponNum > 25))
		{
			type = weaponType.auto;
		}
		if (weaponNum == 20)
		{
			type = weaponType.snip;
		}
		if (weaponNum == 21)
		{
			type = weaponType.gran;
		}
		if (weaponNum < 26 && weaponNum > 21)
		{
			type = weaponType.rifle;
		}
		// Hides every weapon's parent and then re-shows the chosen one.
		foreach (Weapon item in game.weaponList)
		{
			item.transform.parent.gameObject.SetActive(false);
		}
		weapon.transform.parent.gameObject.SetActive(true);
		if (weapon.magTrans)
		{
			weapon.magTrans.localPosition = weapon.startMagPosition;
		}
		isReady = true;
		isReadyLaunch = true;
		ammoCurrent.Value = weapon.ammo;
		isCanShot = true;
		isPressedScreenBtn = false;
		reloadBtn.interactable = true;
		// checkLight runs after checkLaser and decides the final light button and lightPartObj,
		// e.g. a laser-only part leaves the light button hidden.
		checkLaser();
		checkLight();
		checkScope();
		checkSilence();
		checkLauncher();
		launcherBtn.gameObject.SetActive(isLauncher);
		// Toggling twice leaves the values unchanged but makes each reactive property emit,
		// because a ReactiveProperty notifies only on change; its subscriber then reapplies the
		// sprite and beam visibility to the newly found parts.
		isLaser.Value = !isLaser.Value;
		isLaser.Value = !isLaser.Value;
		isLight.Value = !isLight.Value;
		isLight.Value = !isLight.Value;
		// Puts the muzzle particle at the barrel point found by findBarrel.
		weapon.particle.transform.position = findBarrel();
	}

	private void Start()
	{
		ammoCurrent.Subscribe(i =>
		{
			ammoText.text = i.ToString();
			// Also fires for the current value at subscription, so an empty magazine reloads
			// straight away.
			if (i <= 0)
			{
				Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
				{
					btnReload();
				});
			}
		}).AddTo(this);
		isLight.Subscribe(b =>
		{
			lightBtn.image.sprite = lightSprite[b ? 1 : 0];
			if (lightPartObj)
			{
				lightPartObj.SetActive(b);
			}
		}).AddTo(this);
		isLaser.Subscribe(b =>
		{
			laserBtn.image.sprite = laserSprite[b ? 1 : 0];
			if (laserPartObj)
			{
				laserPartObj.SetActive(b);
			}
		}).AddTo(this);
		// Polls laserPartObj every frame; Skip(1) drops the initial value and Pairwise yields old
		// and new values. On a change, every child under the previous beam's parent is hidden, so
		// the old weapon's beam does not stay lit.
		this.ObserveEveryValueChanged(f => f.laserPartObj).Skip(1).Pairwise()
			.Subscribe(g =>
			{
				if (g.Previous != null)
				{
					for (int j = 0; j < g.Previous.transform.parent.childCount; j++)
					{
						g.Previous.transform.parent.GetChild(j).gameObject.SetActive(false);
					}
				}
			})
			.AddTo(this);
	}

	public void btnDownShot()
	{
		// Presses act after 0.1 s and are ignored if more than one finger is down at that moment.
		Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
		{
			if (Input.touchCount > 1)
			{
				return;
			}
			if (type != weaponType.auto)
			{
				if (isCanShot)
				{
					Shot();
				}
			}
			else
			{
				disposable2.Clear();
				isPressedScreenBtn = true;
				// StartWith fires the first shot immediately, then once every timeShot. Because
				// release is also delayed by 0.1 s, even a quick tap gives one shot.
				Observable.Interval(TimeSpan.FromSeconds(weapon.timeShot)).StartWith(0L)
					.TakeWhile(__ => isPressedScreenBtn)
					.Subscribe(__ =>
					{
						Shot();
					})
					.AddTo(disposable2);
			}
		}).AddTo(disposable);
	}

	public void btnUpShot()
	{
		Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
		{
			isPressedScreenBtn = false;
		}).AddTo(disposable);
	}

	public void Shot()
	{
		if (ammoCurrent.Value <= 0 || !isReady)
		{
			return;
		}
		isCanShot = false;
		ammoCurrent.Value--;
		// Coins per shot: 1 plain, 2 with silencer, 3 with scope, 5 with both.
		if (isSilencer && !isScope)
		{
			Game.instance.COIN.Value += 2;
		}
		else if (isScope && !isSilencer)
		{
			Game.instance.COIN.Value += 3;
		}
		else if (isScope && isSilencer)
		{
			Game.instance.COIN.Value += 5;
		}
		else
		{
			Game.instance.COIN.Value++;
		}
		// Recoil kicks the parent to its end pose in 0.1 s and back in 0.2 s; auto uses 0.075 s
		// each way for a faster cycle.
		if (type == weaponType.pistol || type == weaponType.snip || type == weaponType.rifle || type == weaponType.revolver || type == weaponType.gran)
		{
			weapon.transform.parent.transform.DOLocalMove(weapon.endRecoilPosition, 0.1f).OnComplete(() =>
			{
				weapon.transform.parent.transform.DOLocalMove(weapon.startRecoilPosition, 0.2f);
			});
			weapon.transform.parent.transform.DOLocalRotate(weapon.endRecoilAngle, 0.1f).OnComplete(() =>
			{
				weapon.transform.parent.transform.DOLocalRotate(weapon.startRecoilAngle, 0.2f);
			});
			weapon.triggerTrans.DOLocalMove(weapon.endTriggerPosition, 0.15f).OnComplete(() =>
			{
				weapon.triggerTrans.DOLocalMove(weapon.startTriggerPosition, 0.15f);
			});
			weapon.triggerTrans.DOLocalRotate(weapon.endTriggerAngle, 0.15f).OnComplete(() =>
			{
				weapon.triggerTrans.DOLocalRotate(weapon.startTriggerAngle, 0.15f);
			});
			weapon.sliderTrans.DOLocalMove(weapon.endSliderPosition, 0.075f).OnComplete(() =>
			{
				weapon.sliderTrans.DOLocalMove(weapon.startSliderPosition, 0.075f);
			});
		}
		if (type == weaponType.auto)
		{
			weapon.transform.parent.transform.DOLocalMove(weapon.endRecoilPosition, 0.075f).OnComplete(() =>
			{
				weapon.transform.parent.transform.DOLocalMove(weapon.startRecoilPosition, 0.075f);
			});
			weapon.transform.parent.transform.DOLocalRotate(weapon.endRecoilAngle, 0.075f).OnComplete(() =>
			{
				weapon.transform.parent.transform.DOLocalRotate(weapon.startRecoilAngle, 0.075f);
			});
			weapon.triggerTrans.DOLocalMove(weapon.endTriggerPosition, 0.15f).OnComplete(() =>
			{
				weapon.triggerTrans.DOLocalMove(weapon.startTriggerPosition, 0.15f);
			});
			weapon.triggerTrans.DOLocalRotate(weapon.endTriggerAngle, 0.15f).OnComplete(() =>
			{
				weapon.triggerTrans.DOLocalRotate(weapon.startTriggerAngle, 0.15f);
			});
			weapon.sliderTrans.DOLocalMove(weapon.endSliderPosition, 0.05f).OnComplete(() =>
			{
				weapon.sliderTrans.DOLocalMove(weapon.startSliderPosition, 0.05f);
			});
		}
		if (type != weaponType.revolver)
		{
			bulletUp(weapon.bulletPlaceTrans);
		}
		else
		{
			// The revolver ejects no shell per shot; its bar moves by barOffset per round fired,
			// e.g. capacity 6 with 4 left gives 2 × barOffset.
			weapon.barRect.DOLocalMoveY(weapon.barOffset * (weapon.ammo - ammoCurrent.Value), 0.15f);
		}
		// Stopping first restarts the muzzle effect even if it is still playing.
		weapon.particle.Stop();
		weapon.particle.Play();
		// For indices up to 20 and 26–29, suppressor state is re-read each shot. Index 21 has a
		// single clip. The rest (22–25) schedule a pump half a shot period later unless the weapon
		// is empty.
		if (weaponNum <= 20 || (weaponNum > 25 && weaponNum < 30))
		{
			checkSilence();
			if (!isSilencer)
			{
				// The integer Range excludes its upper bound, so this picks clip 0 or 1.
				weapon.shotSndList[Random.Range(0, 2)].Play();
			}
			else
			{
				suppressorSoundList[Random.Range(numSuppressor * 2, numSuppressor * 2 + 2)].Play();
			}
		}
		else if (weaponNum == 21)
		{
			weapon.shotSndList[0].Play();
		}
		else
		{
			weapon.shotSndList[Random.Range(0, 2)].Play();
			Observable.Timer(TimeSpan.FromSeconds(weapon.timeShot / 2f)).Subscribe(_ =>
			{
				if (ammoCurrent.Value != 0 && weapon.pumpSnd)
				{
					weapon.pumpSnd.Play();
					weapon.pumpTrans.DOLocalMove(weapon.endPumpPosition, 0.1f).OnComplete(() =>
					{
						weapon.pumpTrans.DOLocalMove(weapon.startPumpPosition, 0.1f);
					});
				}
			});
		}
		// Re-enables semi-auto firing once the shot period has passed.
		Observable.Timer(TimeSpan.FromSeconds(weapon.timeShot)).Subscribe(_ =>
		{
			isCanShot = true;
		});
	}

	public void btnReload()
	{
		game.ui.clickSnd.Play();
		reloadBtn.interactable = false;
		isReady = false;
		// Magazine sequence: the magazine drops, the count refills and the magazine returns at 0.4
		// s, the slide acts at 0.8 s, and firing unlocks at 1.3 s.
		if (type == weaponType.pistol || type == weaponType.snip || type == weaponType.revolver || type == weaponType.auto)
		{
			weapon.magoutSnd.Play();
			if (weapon.magTrans)
			{
				weapon.magTrans.DOLocalMove(weapon.endMagPosition, 0.2f);
			}
			if (type == weaponType.pistol)
			{
				weapon.sliderTrans.DOLocalMove(weapon.endSliderPosition, 0.2f);
			}
			if (type == weaponType.revolver)
			{
				// The revolver resets its bar and ejects one shell per chamber.
				weapon.barRect.DOLocalMoveY(0f, 0.5f);
				VSound.Play("barrel", false, true, true);
				for (int i = 0; i < weapon.ammo; i++)
				{
					bulletUp(weapon.bulletPlaceTrans);
				}
			}
			Observable.Timer(TimeSpan.FromSeconds(0.4f)).Subscribe(_ =>
			{
				ammoCurrent.Value = weapon.ammo;
				weapon.magTrans.DOLocalMove(weapon.startMagPosition, 0.4f).SetEase(Ease.Linear);
			}).AddTo(disposable);
			Observable.Timer(TimeSpan.FromSeconds(0.8f)).Subscribe(_ =>
			{
				if (weapon.maginSnd)
				{
					weapon.maginSnd.Play();
				}
				if (type == weaponType.pistol)
				{
					weapon.sliderTrans.DOLocalMove(weapon.startSliderPosition, 0.2f);
				}
				else
				{
					weapon.sliderTrans.DOLocalMove(weapon.endSliderPosition, 0.25f).OnComplete(() =>
					{
						weapon.sliderTrans.DOLocalMove(weapon.startSliderPosition, 0.25f);
					});
				}
			}).AddTo(disposable);
			Observable.Timer(TimeSpan.FromSeconds(1.3f)).Subscribe(_ =>
			{
				if (weapon.sliderSnd)
				{
					weapon.sliderSnd.Play();
				}
				isReady = true;
				reloadBtn.interactable = true;
			}).AddTo(disposable);
		}
		else if (type == weaponType.rifle)
		{
			if (weapon.reloadSnd)
			{
				weapon.reloadSnd.Play();
			}
			// After 1.2 s, one round is inserted every 0.15 s until full. The unlock time uses the
			// rounds missing at the call, e.g. capacity 5 with 2 left gives 1.2 + 0.45 = 1.65 s.
			Observable.Interval(TimeSpan.FromSeconds(0.15f)).Delay(TimeSpan.FromSeconds(1.2f))
				.TakeWhile(_ => ammoCurrent.Value < weapon.ammo)
				.Subscribe(_ =>
				{
					weapon.insertSndList[0].Play();
					ammoCurrent.Value++;
				})
				.AddTo(disposable);
			Observable.Timer(TimeSpan.FromSeconds(1.2f + 0.15f * (weapon.ammo - ammoCurrent.Value))).Subscribe(_ =>
			{
				isReady = true;
				reloadBtn.interactable = true;
			}).AddTo(disposable);
		}
		else if (type == weaponType.gran)
		{
			// The grenade type refills completely in one step after 1.3 s.
			Observable.Timer(TimeSpan.FromSeconds(1.3f)).Subscribe(_ =>
			{
				if (weapon.reloadSnd)
				{
					weapon.reloadSnd.Play();
				}
				ammoCurrent.Value = weapon.ammo;
				isReady = true;
				reloadBtn.interactable = true;
			}).AddTo(disposable);
		}
	}

	/// <summary>
	/// Reachable only while the launcher button is shown, which is when checkLauncher has set
	/// launcherPartObj. It costs no ammo, awards 5 coins and restarts every particle system under
	/// the launcher.
	/// </summary>
	public void btnLauncher()
	{
		if (!isReadyLaunch)
		{
			return;
		}
		launcherSound.Play();
		isReadyLaunch = false;
		game.COIN.Value += 5;
		foreach (ParticleSystem particleSystem in launcherPartObj.GetComponentsInChildren<ParticleSystem>())
		{
			particleSystem.Stop();
			particleSystem.Play();
		}
		weapon.transform.parent.transform.DOLocalMove(weapon.endRecoilPosition, 0.1f).OnComplete(() =>
		{
			weapon.transform.parent.transform.DOLocalMove(weapon.startRecoilPosition, 0.3f);
		});
		weapon.transform.parent.transform.DOLocalRotate(weapon.endRecoilAngle, 0.1f).OnComplete(() =>
		{
			weapon.transform.parent.transform.DOLocalRotate(weapon.startRecoilAngle, 0.3f);
		});
		// The 0.4 s wait matches the 0.1 s kick plus the 0.3 s return of the recoil.
		Observable.Timer(TimeSpan.FromSeconds(0.1f + 0.3f)).Subscribe(_ =>
		{
			launcherReloadSound.Play();
			isReadyLaunch = true;
		}).AddTo(disposable);
	}

	/// <summary>
	/// Light and laser exclude each other: turning light on forces laser off, while turning light
	/// off leaves laser as it is.
	/// </summary>
	public void btnLight()
	{
		isLight.Value = !isLight.Value;
		isLaser.Value &= !isLight.Value;
	}

	public void btnLaser()
	{
		isLaser.Value = !isLaser.Value;
		isLight.Value &= !isLaser.Value;
	}

	/// <summary>
	/// Transform.Find without a path checks direct children only. The first active of suppressors
	/// 01–04 wins and sets numSuppressor.
	/// </summary>
	public void checkSilence()
	{
		for (int i = 1; i < 5; i++)
		{
			Transform suppressor = weapon.transform.Find("mod_suppressor_0" + i);
			if (suppressor && suppressor.gameObject.activeSelf)
			{
				isSilencer = true;
				numSuppressor = i - 1;
				return;
			}
		}
		isSilencer = false;
	}

	/// <summary>
	/// Sets isScope if any of scopes 01–04 is found active.
	/// </summary>
	public void checkScope()
	{
		for (int i = 1; i < 5; i++)
		{
			GameObject scope = game.buildMode.VFindGameObject(weapon.transform, "mod_scope_0" + i);
			if (scope && scope.activeSelf)
			{
				isScope = true;
				return;
			}
		}
		isScope = false;
	}

	public void checkLauncher()
	{
		GameObject launcher = game.buildMode.VFindGameObject(weapon.transform, "mod_launcher_01");
		if (launcher && launcher.activeSelf)
		{
			isLauncher = true;
			launcherPartObj = launcher;
		}
		else
		{
			isLauncher = false;
			launcherPartObj = null;
		}
	}

	/// <summary>
	/// Spawns a shell at the given pose and activates the model child that matches the category;
	/// the grenade type activates none. The default impulse is used for auto, snip, rifle and gran;
	/// pistols fling upward with 40–50, and revolvers drop gently. Each shell is destroyed after
	/// 2.5 s.
	/// </summary>
	public void bulletUp(Transform trans)
	{
		GameObject bullet = Object.Instantiate(bulletPrefab);
		bullet.transform.localScale = Vector3.one;
		bullet.transform.position = trans.position;
		bullet.transform.rotation = trans.rotation;
		Rigidbody body = bullet.GetComponent<Rigidbody>();
		Transform shell = null;
		if (type == weaponType.pistol || type == weaponType.revolver)
		{
			shell = bullet.transform.Find("h");
		}
		if (type == weaponType.auto || type == weaponType.snip)
		{
			shell = bullet.transform.Find("r");
		}
		if (type == weaponType.rifle)
		{
			shell = bullet.transform.Find("s");
		}
		if (shell)
		{
			shell.gameObject.SetActive(true);
		}
		Vector3 force = bullet.transform.up * Random.Range(-10f, -5f) + bullet.transform.right * Random.Range(-10f, -5f) + bullet.transform.forward * Random.Range(-3f, 0f);
		if (type == weaponType.pistol)
		{
			force = bullet.transform.up * Random.Range(40f, 50f) + bullet.transform.right * Random.Range(-5f, 5f) + bullet.transform.forward * Random.Range(-5f, 0f);
		}
		if (type == weaponType.revolver)
		{
			force = bullet.transform.up * Random.Range(-5f, -0f) + bullet.transform.right * Random.Range(-10f, -5f) + bullet.transform.forward * Random.Range(-5f, 0f);
		}
		Vector3 torque = Vector3.up * Random.Range(-5f, 5f) + Vector3.back * Random.Range(-5f, 5f) + Vector3.right * Random.Range(-5f, 5f);
		body.AddForce(force, ForceMode.Impulse);
		body.AddTorque(torque, ForceMode.Impulse);
		Object.Destroy(bullet, 2.5f);
	}

	/// <summary>
	/// Lasers 01–02 show both buttons and prefer a red beam over a green one. Otherwise grip 04
	/// supplies both laser and light. With neither, the laser is cleared and its button hidden, and
	/// the light button is left for checkLight.
	/// </summary>
	public void checkLaser()
	{
		for (int i = 1; i < 3; i++)
		{
			GameObject laserObj = game.buildMode.VFindGameObject(weapon.transform, "mod_laser_0" + i);
			Transform laser = laserObj ? laserObj.transform : null;
			if (laser && laser.gameObject.activeSelf)
			{
				laserBtn.gameObject.SetActive(true);
				lightBtn.gameObject.SetActive(true);
				Transform beam = laser.Find("mod_beam_red");
				if (beam)
				{
					laserPartObj = beam.gameObject;
				}
				if (!beam)
				{
					beam = laser.Find("mod_beam_green");
					if (beam)
					{
						laserPartObj = beam.gameObject;
					}
				}
				return;
			}
		}
		Transform grip = weapon.transform.Find("mod_grip_04");
		if (grip && grip.gameObject.activeSelf)
		{
			laserBtn.gameObject.SetActive(true);
			lightBtn.gameObject.SetActive(true);
			Transform gripBeam = grip.Find("mod_beam_red");
			if (gripBeam)
			{
				laserPartObj = gripBeam.gameObject;
			}
			if (!gripBeam)
			{
				gripBeam = grip.Find("mod_beam_green");
				if (gripBeam)
				{
					laserPartObj = gripBeam.gameObject;
				}
			}
			lightPartObj = grip.Find("mod_beam_light").gameObject;
			return;
		}
		laserPartObj = null;
		laserBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Lasers 03–04 carry only a light; the grip 04 fallback repeats checkLaser's grip handling.
	/// </summary>
	public void checkLight()
	{
		for (int i = 3; i < 5; i++)
		{
			GameObject laserObj = game.buildMode.VFindGameObject(weapon.transform, "mod_laser_0" + i);
			Transform laser = laserObj ? laserObj.transform : null;
			if (laser && laser.gameObject.activeSelf)
			{
				lightBtn.gameObject.SetActive(true);
				lightPartObj = laser.Find("mod_beam_light").gameObject;
				return;
			}
		}
		Transform grip = weapon.transform.Find("mod_grip_04");
		if (grip && grip.gameObject.activeSelf)
		{
			laserBtn.gameObject.SetActive(true);
			lightBtn.gameObject.SetActive(true);
			Transform gripBeam = grip.Find("mod_beam_red");
			if (gripBeam)
			{
				laserPartObj = gripBeam.gameObject;
			}
			if (!gripBeam)
			{
				gripBeam = grip.Find("mod_beam_green");
				if (gripBeam)
				{
					laserPartObj = gripBeam.gameObject;
				}
			}
			lightPartObj = grip.Find("mod_beam_light").gameObject;
			return;
		}
		lightPartObj = null;
		lightBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Takes the first active explosionPoint directly under any child of the weapon. Otherwise it
	/// falls back to explDefault, and then to the world origin.
	/// </summary>
	public Vector3 findBarrel()
	{
		for (int i = 0; i < weapon.transform.childCount; i++)
		{
			Transform point = weapon.transform.GetChild(i).Find("explosionPoint");
			if (point && point.gameObject.activeInHierarchy)
			{
				return point.position;
			}
		}
		Transform defaultPoint = weapon.transform.Find("explDefault");
		if (defaultPoint && defaultPoint.gameObject.activeInHierarchy)
		{
			return defaultPoint.position;
		}
		return Vector3.zero;
	}
}
