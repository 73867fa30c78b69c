/*
 * Builds in-game offers and shows them to the player. The offers are: refill health, armor or
 * ammo; repair a burning tank or vehicle; clear the police level; get a tank; or restore health
 * and ammo together. Each one grants its reward after a rewarded ad, except the tank-repair review
 * variant, which needs no ad. Start calls preparations, which registers one OfferControl array per
 * TypeOffer key in m_OffersDict and subscribes to player health, armor, vehicle, weapon and police
 * events. Those handlers call showOffer, which checks the block flag and the shared cooldown,
 * chooses the Review or Ad variant and passes it to addLastActiveOffers to display and track.
 * Accept and cancel callbacks end in closeOffer, which reports the outcome through ShowOfferEvent
 * before any reward flow runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UserMessages;

/// <summary>
/// Singleton MonoBehaviour reached through the static I. A second instance destroys only its own
/// component, not its GameObject.
/// </summary>
public class ControllerOfferEvents : MonoBehaviour
{
    /// <summary>
    /// Mirrors OfferArgs.Cancel and OfferArgs.Accept so that LogOffer can print the int State as a
    /// name. A value outside 0 or 1 prints as a number.
    /// </summary>
    private enum OfferState
    {
        Cancel = 0,
        Accept = 1,
    }

    /// <summary>
    /// Describes the offer that is open at the moment. Only the single m_OfferArgs instance is
    /// used, and it is passed to ShowOfferEvent every time, so a subscriber that keeps the
    /// reference will see later offers' values.
    /// </summary>
    public class OfferArgs
    {
        /// <summary>
        /// Values stored in State. reallyShowOffer treats -1 as "nothing to report".
        /// </summary>
        public const int Cancel = 0;

        public const int Accept = 1;

        public TypeOffer Type;
        public ShowTypeOffer ShowType;
        public TypeUserMessage MessageType;

        public string Event;
        public string Description;

        /// <summary>
        /// Filled by reallyShowOffer just before ShowOfferEvent is raised.
        /// </summary>
        public int State;

        /// <summary>
        /// Leaves Event, Description and State untouched. addLastActiveOffers sets Event and
        /// Description right after calling this.
        /// </summary>
        public void Set(TypeOffer t, ShowTypeOffer st, TypeUserMessage m)
        {
            Type = t;
            ShowType = st;
            MessageType = m;
        }
    }

    /// <summary>
    /// Панель для всех внигровых сообщений
    /// </summary>
    [SerializeField]
    private UIUserDialogMessage UIUserHintMessagePanel;

    /// <summary>
    /// Overwritten each time a message is shown, so these hold the callbacks of the last shown
    /// message.
    /// </summary>
    private Action OnAccept;
    private Action OnCancel;
    /// <summary>
    /// While true, showOffer and addLastActiveOffers return without showing anything. Player death
    /// sets it, resurrection clears it, and BlockAllOffers sets it directly.
    /// </summary>
    private bool m_Block;

    [SerializeField]
    private int CountAmmoForExtraHelp = 0;

    /// <summary>
    /// One cooldown shared by all offer types. It restarts whenever any offer is shown, and
    /// showOffer rejects new offers until IsPeriodPassed unless ignoreTimeBetween is set.
    /// </summary>
    [SerializeField]
    private Period m_TimeBetweenOffers;

    /// <summary>
    /// All variants registered under one TypeOffer key. addLastActiveOffers searches Offers by
    /// ShowType and uses the first match. Block disables the whole key.
    /// </summary>
    private class OfferControlByKey
    {
        public int Key;
        public OfferControl[] Offers;
        public bool Block;
    }

    /// <summary>
    /// Keyed by the TypeOffer as int. addOffers replaces any earlier entry for a key with a new
    /// object, which also resets that key's Block to false.
    /// </summary>
    private Dictionary<int, OfferControlByKey> m_OffersDict = new Dictionary<int, OfferControlByKey>(10);

    /// <summary>
    /// Offers currently on screen, in the order shown. Cleared when a new offer clears active
    /// modules; entries are removed by message type when an offer closes or a hint times out.
    /// </summary>
    private List<OfferControl> m_LastActiveOffers = new List<OfferControl>(10);

    /// <summary>
    /// Количество показаных предложений о ревью
    /// </summary>
    private static Dictionary<int, int> countShowOffers;

    /// <summary>
    /// Number of declines of the RepairTank review variant allowed before only the Ad variant is
    /// offered. With 1, the first attempt has count 0 &lt; 1 and uses Review; after one decline the
    /// count is 1 and Ad is used.
    /// </summary>
    [SerializeField]
    private int countReviewForRepairTank = 1;

    /// <summary>
    /// Percent of max health below which the health offer fires. With max 200 and 30, the limit is
    /// 200*30/100 = 60 in integer arithmetic, so health from 1 to 59 qualifies.
    /// </summary>
    [SerializeField]
    private int ProcentHPForExtraHelp = 30;

    [SerializeField]
    private int ProcentArmorForExtraHelp = 30;

    private OfferArgs m_OfferArgs = new OfferArgs();

    [SerializeField]
    [Tooltip("Пока не используется со здоровьем")]
    private TypeUserMessage m_MsgTypeChangeHealth;

    [SerializeField]
    private TypeUserMessage m_MsgTypeChangeArmor;

    [SerializeField]
    private TypeUserMessage m_MsgTypeChangeAmmo;

    [SerializeField]
    private TypeUserMessage m_MsgTypeChangeHealthAndAmmo;

    /// <summary>
    /// Per-offer periods given to OffersBuilder.SetPeriod. They are separate from the shared
    /// m_TimeBetweenOffers cooldown.
    /// </summary>
    [SerializeField]
    private float periodHP = 30f;

    [SerializeField]
    private float periodArmor = 30f;

    [SerializeField]
    private float periodAmmo = 30f;

    [SerializeField]
    private float periodRepair = 30f;

    [SerializeField]
    private float periodPoliceStar = 30f;

    [SerializeField]
    private float periodHpAndAmmo = 30f;

    [SerializeField]
    private float periodGetTank = 30f;

    [ContextMenu("FFFF")]
    void tt()
    {
        showOffer(TypeOffer.FillArmor);
    }

    /// <summary>
    /// Seconds a hint stays up. It is copied into each UserHintMessageControllerParams.ShowTime,
    /// and ShowDefaultUIUserMessagePanel uses it to start the auto-hide timer.
    /// </summary>
    [SerializeField]
    private float m_TimeViewHint = 15f;

    /// <summary>
    /// Raised with the message type after ManagerUserMessages has been asked to show that message.
    /// </summary>
    public event Action<TypeUserMessage> ShowMessage;

    /// <summary>
    /// Timer callback built in Awake_event5. It hides the hint, drops it from tracking and resets
    /// id_ActionHint.
    /// </summary>
    private Action ActionHint;

    /// <summary>
    /// Timer id of the pending hint auto-hide, or -1 when none is pending.
    /// </summary>
    private int id_ActionHint;

    #region Сообщения

    /// <summary>
    /// ShowMessage callback of every OfferShowModule built here, so it runs whenever any offer's
    /// message is displayed. A Hint-type message must arrive as UserHintMessageControllerParams,
    /// because the 'as' cast otherwise yields null before ShowTime is read.
    /// </summary>
    private void ShowDefaultUIUserMessagePanel(DefaultUserMessageParams transferData)
    {
        OnAccept = transferData.OnAccept;
        OnCancel = transferData.OnCancel;

        if (transferData.TypeMessage == TypeUserMessage.Hint)
        {
            // Schedules ActionHint after ShowTime seconds. The id is kept so the hint panel's
            // handler can stop the timer early.
            id_ActionHint = TimerController.SetTimer((transferData as UserHintMessageControllerParams).ShowTime, ActionHint, true);
        }

        ManagerUserMessages.ShowUserMessage(transferData);
        Show(transferData.TypeMessage);
    }

    private void Show(TypeUserMessage typeMessage)
    {
        if (ShowMessage != null)
            ShowMessage(typeMessage);
    }

    private void hideAllMessages()
    {
        ManagerUserMessages.Hide();
    }

    #endregion

    /// <summary>
    /// Set by the first Awake. Can checks both the instance and its gameObject, so the static
    /// helpers do nothing when no live instance exists.
    /// </summary>
    public static ControllerOfferEvents I;

    void Awake()
    {
        if (I == null)
        {
            I = this;
        }
        else
        {
            Destroy(this);
            return;
        }
    }


    private void Start()
    {
        // PlayerController.I, its PlayerTarget and ControllerMiscPolice.I must exist by the time
        // Start runs. preparations and these subscriptions dereference them without null checks.
        preparations();

        PlayerController.I.PlayerTarget.LifeControl.OnDeath += OnDeathGG;
        PlayerController.I.PlayerTarget.LifeControl.OnResurrection += StartVehRepair;

        // Every offer close that gets reported goes to analytics through LogOffer.
        ShowOfferEvent += LogOffer;
    }

    /// <summary>
    /// Stops a pending wait coroutine. Used for both the repair wait and the police-stars wait. A
    /// null coroutine is ignored.
    /// </summary>
    private void StopVehRepair(Coroutine act)
    {
        if (act != null)
        {
            StopCoroutine(act);
            act = null;
        }
    }

    /// <summary>
    /// Death only blocks new offers. Messages already on screen stay up.
    /// </summary>
    void OnDeathGG(GameObject arg)
    {
        m_Block = true;
    }

    void StartVehRepair()
    {
        m_Block = false;
    }

    void BackButton(TypeButton t)
    {
        switch (t)
        {
            case TypeButton.Accept: break;
            case TypeButton.Cancel:
            case TypeButton.Exit:
                break;
        }
    }

    /// <summary>
    /// Static entry point that does nothing when no instance exists. With cleanActiveOffers true it
    /// also calls ManagerUserMessages.Hide() but leaves m_LastActiveOffers unchanged.
    /// </summary>
    public static void BlockAllOffers(bool block, bool cleanActiveOffers = true)
    {
        if (Can)
            I.blockAllOffers(block, cleanActiveOffers);
    }

    public static bool IsBlock
    {
        // False when no instance exists.
        get { return Can && I.m_Block; }
    }

    private void blockAllOffers(bool block, bool cleanActiveOffers)
    {
        m_Block = block;

        if (cleanActiveOffers)
        {
            hideAllMessages();
        }
    }

    public static bool Can { get { return I != null && I.gameObject != null; } }

    /// <summary>
    /// Lets other code register offers under a key, replacing any existing entry for that key.
    /// </summary>
    public static void AddOffers(int key, OfferControl[] offers)
    {
        if (!Can) return;

        I.addOffers(key, offers);
    }

    public void addOffers(int key, OfferControl[] offers)
    {
        if (!Can) return;

        // Replacement means all variants for a key must be passed in one array, as
        // Awake_repairCarTank does for the two RepairTank variants.
        if (m_OffersDict.ContainsKey(key))
        {
            m_OffersDict[key] = new OfferControlByKey() { Key = key, Offers = offers };
        }
        else
        {
            m_OffersDict.Add(key, new OfferControlByKey() { Key = key, Offers = offers });
        }
    }

    /// <summary>
    /// Creates the static review counters only when they are missing, so a later instance keeps the
    /// counts. It then wires the hint lifecycle, subscribes the trigger handlers and registers
    /// every offer.
    /// </summary>
    void preparations()
    {
        int length = Enum.GetValues(typeof(TypeOffer)).Length;
        if (countShowOffers == null)
        {
            countShowOffers = new Dictionary<int, int>(length);

            for (int i = 0; i < length; i++)
            {
                countShowOffers.Add(i, 0);
            }
        }

        Awake_event0();
        Awake_event2();
        Awake_event5();
        Awake_event();
    }

    void Awake_event0()
    {
    }

    void Awake_event()
    {
        Awake_hp20();
        Awake_li20();
        Awake_ammo();
        Awake_repairCarTank();
        Awake_stars();
        Awake_hpAndAmmo();
        Awake_hpAndAmmo2();
    }

    /// <summary>
    /// Wires the hint lifecycle. When the hint panel reports it has become inactive, the pending
    /// auto-hide timer is stopped and id_ActionHint takes the value returned by StopTimer. When the
    /// timer fires first, ActionHint hides the hint, removes it from m_LastActiveOffers and resets
    /// the id.
    /// </summary>
    void Awake_event5()
    {
        // -1 marks "no hint timer pending", which is what isHint tests.
        id_ActionHint = -1;
        if (UIUserHintMessagePanel)
        {
            UIUserHintMessagePanel.OnActive += delegate (int id, bool arg)
            {
                if (!arg)
                {
                    id_ActionHint = TimerController.StopTimer(id_ActionHint);
                }
            };
        }

        ActionHint = delegate ()
        {
            ManagerUserMessages.Hide(TypeUserMessage.Hint);
            removeFromLastActive(TypeUserMessage.Hint);
            id_ActionHint = -1;
        };

    }

    /// <summary>
    /// Routes events to the checks that decide whether to show an offer. Health and armor changes
    /// go to the threshold checks, entering and leaving a vehicle go to repair tracking, weapon
    /// changes go to the empty-ammo check, and police level changes go to the crime-level wait.
    /// </summary>
    void Awake_event2()
    {
        PlayerController.I.PlayerTarget.LifeControl.OnChangeHealth += Awake_fullHelth07;
        PlayerController.I.PlayerTarget.LifeControl.OnChangeArmor += Awake_fullArmor07;
        PlayerController.I.VehicleControl.InVeh += Awake_fullActiveReviews;
        PlayerController.I.VehicleControl.OutVeh += Add_starsOffers;
        PlayerController.I.ControlWeapon.ChangeCurrentWeaponData += Awake_ammo03;
        ControllerMiscPolice.I.Change += Awake_star1a;
    }

    /// <summary>
    /// Every reward goes through here. Each caller grants its reward only when the callback's bool
    /// is true.
    /// </summary>
    private void showRewarded(Action<bool> act)
    {
        AdGenerator.ShowAnyAd(true, 1, act);
    }

    /// <summary>
    /// Used as AdditionalConditions for the ad-based offers, so their Ad variant depends on
    /// AdGenerator reporting that an ad is available.
    /// </summary>
    private bool thereAreRewardedAds()
    {
        return AdGenerator.CanShowAnyAd(true, -1);
    }

    /// <summary>
    /// Compares the player's current vehicle with a category and kind pair. Returns false when
    /// GetVehicle returns null.
    /// </summary>
    private bool checkEq(int value1, int value2)
    {
        return checkEq(PlayerController.I.VehicleControl.GetVehicle(), value1, value2);
    }

    private bool checkEq(VehicleInfo c, int value1, int value2)
    {
        return c != null && c.CheckID(value1, value2);
    }

    /// <summary>
    /// True only for a CAR of kind Tank. tryKitVehAndTank gives tanks a percentage repair and
    /// resets any other vehicle.
    /// </summary>
    private bool isFullBody(VehicleInfo c)
    {
        return checkEq(c, (int)CategoryVehicle.CAR, (int)CarsKinds.Tank);
    }

    private bool isStars()
    {
        return isStars(ControllerMiscPolice.I.Stars);
    }

    /// <summary>
    /// Only exactly five police stars counts.
    /// </summary>
    private bool isStars(int stars)
    {
        return stars == 5;
    }

    bool isHint
    {
        get { return id_ActionHint != -1; }
    }

    void addFullHealth()
    {
        BonusesController.Instance.AddHealthFromBonus(false);
    }

    /// <summary>
    /// Shows the pattern every ad offer follows. Accept first closes the offer as accepted, which
    /// reports it, then plays a rewarded ad and grants the reward only on success. Cancel closes
    /// the offer as declined. Both a timed hint message and a dialog message are attached to one
    /// OfferShowModule.
    /// </summary>
    void Awake_hp20()
    {
        Action addFullHelth = delegate ()
        {
            // closeOffer runs before the ad, so the offer is reported as accepted even if the ad
            // later reports failure.
            closeOffer(true, delegate ()
            {
                showRewarded(delegate (bool arg)
                {
                    if (arg)
                    {
                        addFullHealth();
                    }
                });
            });
        };

        Action cancel = delegate ()
        {
            closeOffer(false, null);
        };

        TypeOffer type = TypeOffer.FillHealth;
        OfferControl controlHelpActionHealth = new OffersBuilder(type, ShowTypeOffer.Ad, m_MsgTypeChangeHealth)
                  .SetMessageInfo("Мало хп", "Восстановление хп")
                  .AdditionalConditions(thereAreRewardedAds)
                  .SetPeriod(periodHP)
                  .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                    .AddInfo(new UserHintMessageControllerParams()
                    {
                        ShowTime = m_TimeViewHint,
                        OnAccept = addFullHelth,
                        OnCancel = cancel,
                        UIParams = new UserMessageUIParams()
                        {
                            isAccept = true,
                            main = StaticData.RUL ? "Пополнить" : "Refill",
                            acceptSprite = SpriteData.I.Health,
                            accept = "+" + 1,
                            IgnoreMainOnly = true
                        },
                    })
                    .AddInfo(new UserDialogMessageParams()
                    {
                        OnAccept = addFullHelth,
                        OnCancel = cancel,
                        UIParams = new UserMessageUIParams()
                        {
                            isAccept = true,
                            main = StaticData.RUL ? "Мало здоровья" : "HP Low",
                            cancel = StaticData.RUL ? "Отмена" : "Cancel",
                            accept = StaticData.RUL ? " Восстановить" : " Full HP",
                            mainSprite = SpriteData.I.Health,
                            cancelSprite = null,
                            IsADS = true,
                            acceptSprite = SpriteData.I.AdVideoWatch,
                        }
                    })

                    )
                .Build();

        addOffers(type.ToInt32(), new OfferControl[] { controlHelpActionHealth });
    }

    /// <summary>
    /// Runs on every health change. Example: now 50, max 200 and a setting of 30 give a limit of
    /// 60, so the health offer is requested and the combined offer is then checked without force. A
    /// health of 0 is excluded.
    /// </summary>
    void Awake_fullHelth07(int now, int max)
    {
        if (now > 0 && now < max * ProcentHPForExtraHelp / 100)
        {
            showOffer(TypeOffer.FillHealth);
            // The combined check uses its own fixed 30% of Player.Info health and ignores the
            // cooldown. If its variant can show, it clears the health offer just shown.
            Awake_hpAndAmmo4(false);
        }
    }

    /// <summary>
    /// Same pattern as the health offer; armor is granted through BonusesController.
    /// </summary>
    void Awake_li20()
    {
        Action addFullArmor = delegate ()
        {
            closeOffer(true, delegate ()
            {
                this.showRewarded(delegate (bool arg)
                {
                    if (arg)
                    {
                        BonusesController.Instance.AddArmorFromBonus(false);
                    }
                });
            });
        };

        Action cancel = delegate ()
        {
            closeOffer(false, null);
        };

        TypeOffer type = TypeOffer.FillArmor;
        OfferControl controlHelpActionArmor = new OffersBuilder(type, ShowTypeOffer.Ad, m_MsgTypeChangeArmor)
                 .SetMessageInfo("Мало брони", "Восстановление брони")
                 .AdditionalConditions(thereAreRewardedAds)
                 .SetPeriod(periodArmor)
                 .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                    .AddInfo(new UserHintMessageControllerParams()
                    {
                        ShowTime = m_TimeViewHint,
                        OnAccept = addFullArmor,
                        OnCancel = cancel,
                        UIParams = new UserMessageUIParams()
                        {
                            isAccept = true,
                            main = StaticData.RUL ? "Пополнить" : "Refill",
                            accept = StaticData.RUL ? "+" + 1 : "+" + 1,
                            mainSprite = SpriteData.I.Armor
                        },
                    })
                    .AddInfo(new UserDialogMessageParams()
                    {
                        OnAccept = addFullArmor,
                        OnCancel = cancel,
                        UIParams = new UserMessageUIParams()
                        {
                            isAccept = true,
                            main = StaticData.RUL ? "Мало брони" : "Armor Low",
                            cancel = StaticData.RUL ? "Отмена" : "Cancel",
                            accept = StaticData.RUL ? " Восстановить" : " Full Armor",
                            mainSprite = SpriteData.I.Armor,
                            cancelSprite = null,
                            IsADS = true,
                            acceptSprite = SpriteData.I.AdVideoWatch
                        },
                    })

                    )
                .Build();

        addOffers(type.ToInt32(), new OfferControl[] { controlHelpActionArmor });
    }

    /// <summary>
    /// Armor has no combined follow-up offer, unlike health.
    /// </summary>
    void Awake_fullArmor07(int now, int max)
    {
        if (now > 0 && now < max * ProcentArmorForExtraHelp / 100)
        {
            showOffer(TypeOffer.FillArmor);
        }
    }

    /// <summary>
    /// The reward refills the weapon stored in idWeaponFromAmmo when the offer was triggered, not
    /// the weapon that is current when the ad finishes.
    /// </summary>
    void Awake_ammo()
    {
        Action addFullAmmo = delegate ()
        {
            closeOffer(true, delegate ()
            {
                this.showRewarded(delegate (bool arg)
                {
                    if (arg)
                    {
                        fillAmmo();
                    }
                });
            });
        };

        Action cancel = delegate ()
        {
            // Declining resets the stored weapon. The next empty-ammo trigger sets it again before
            // showing.
            idWeaponFromAmmo = WeaponsKinds.Fists;
            closeOffer(false, null);
        };

        TypeOffer type = TypeOffer.FillAmmo;
        OfferControl controlHelpActionAmmo = new OffersBuilder(type, ShowTypeOffer.Ad, m_MsgTypeChangeAmmo)
                 .SetMessageInfo("Мало патронов", "Добавление патронов")
                 .AdditionalConditions(thereAreRewardedAds)
                 .SetPeriod(periodAmmo)
                 .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                    .AddInfo(new UserHintMessageControllerParams()
                    {
                        ShowTime = m_TimeViewHint,
                        OnAccept = addFullAmmo,
                        OnCancel = cancel,
                        UIParams = new UserMessageUIParams()
                        {
                            isAccept = true,
                            main = StaticData.RUL ? "Пополнить" : "Refill",
                            accept = " ",
                            acceptSprite = SpriteData.I.Ammo,
                            IgnoreMainOnly = true
                        },
                    })
                    .AddInfo(new UserDialogMessageParams()
                    {
                        OnAccept = addFullAmmo,
                        OnCancel = cancel,
                        UIParams = new UserMessageUIParams()
                        {
                            isAccept = true,
                            main = StaticData.RUL ? "Мало патронов" : "Ammo Low",
                            cancel = StaticData.RUL ? "Отмена" : "Cancel",
                            mainSprite = null,
                            IsADS = true,
                            acceptSprite = SpriteData.I.AdVideoWatch
                        },
                    })

                    )
                .Build();

        addOffers(type.ToInt32(), new OfferControl[] { controlHelpActionAmmo });
    }

    /// <summary>
    /// Runs on every weapon-data change and checks the current weapon.
    /// </summary>
    void Awake_ammo03()
    {
        Awake_ammo04(PlayerController.I.ControlWeapon.CurrentWeapon);
    }

    /// <summary>
    /// Weapon kind stored when an ammo or combined offer is triggered. fillAmmo passes it to
    /// AddAmmo with 1.
    /// </summary>
    private WeaponsKinds idWeaponFromAmmo;

    void fillAmmo()
    {
        PlayerController.I.ControlWeapon.AddAmmo(idWeaponFromAmmo, 1);
    }

    /// <summary>
    /// True means the weapon exists and its ammo count is zero or below.
    /// </summary>
    bool isAmmo(GlobalWeapon gw)
    {
        return gw != null && gw.Ammo.CountAmmo <= 0;
    }

    /// <summary>
    /// For an empty weapon, stores its kind and requests the ammo offer. It then checks the
    /// combined offer with force, so only the low-health condition is left to meet.
    /// </summary>
    void Awake_ammo04(GlobalWeapon ew)
    {
        if (isAmmo(ew))
        {
            idWeaponFromAmmo = PlayerController.I.ControlWeapon.CurrentTypeWeapon;
            showOffer(TypeOffer.FillAmmo);
            Awake_hpAndAmmo4(true);
        }
    }

    /// <summary>
    /// Raised by reallyShowOffer once per reported close, always with the shared m_OfferArgs.
    /// </summary>
    public event Action<OfferArgs> ShowOfferEvent;

    /// <summary>
    /// Shared buffer that LogOffer clears at the start of each call.
    /// </summary>
    static StringBuilder sb = new StringBuilder(100);

    /// <summary>
    /// Sends two analytics events per offer. The first contains only the type, for example
    /// &lt;Offer&gt;&lt;RepairTank&gt;. The second extends the same text with show type, outcome,
    /// an optional event tag and the description, for example
    /// &lt;Offer&gt;&lt;RepairTank&gt;&lt;Review&gt;&lt;Cancel&gt; followed by the description.
    /// </summary>
    void LogOffer(OfferArgs arg)
    {
        sb.Remove(0, sb.Length);
        sb.Append("<Offer>").Append('<').Append(arg.Type).Append('>');
        UserAnalytics.SendEvent(sb.ToString());

        // The builder is not cleared after the first send, so the second event starts with the
        // first event's text.
        sb.Append('<').Append(arg.ShowType).Append('>').Append('<').Append((OfferState)arg.State).Append('>');

        if (!string.IsNullOrEmpty(arg.Event))
            sb.Append('<').Append(arg.Event).Append('>');

        sb.Append(arg.Description);

        UserAnalytics.SendEvent(sb.ToString());
    }

    [ContextMenu("TestStars")]
    void TTTStars()
    {
        ControllerMiscPolice.I.Stars = 5;
    }

    /// <summary>
    /// Crime-level offer. It has only the offer-style message, and a successful ad sets the police
    /// level to zero.
    /// </summary>
    void Awake_stars()
    {
        Action extraGG = delegate ()
        {
            closeOffer(true, delegate ()
            {
                showRewarded(delegate (bool arg)
                {
                    if (arg)
                    {
                        ControllerMiscPolice.I.Stars = 0;
                    }
                });
            });
        };

        Action cancel = delegate ()
        {
            closeOffer(false, null);
        };

        OfferControl controlHelpStars = new OffersBuilder(TypeOffer.RemoveCrimeLevel, ShowTypeOffer.Ad, TypeUserMessage.Offer)
            .SetMessageInfo(null, "Снятие копов")
            .AdditionalConditions(thereAreRewardedAds)
            .SetPeriod(periodPoliceStar)
            .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                                         .AddInfo(
                                             new UserOfferMessageParams()
                                             {
                                                 OnAccept = extraGG,
                                                 OnCancel = cancel,
                                                 UIParams = new UserOfferMessageUIParams()
                                                 {
                                                     Type = TypeOffer.RemoveCrimeLevel,
                                                     ShowType = ShowTypeOffer.Ad,
                                                     ButtonAcceptMessage = StaticData.RUL ? "Снять" : "Clear Crime"
                                                 },
                                             })
                                         )
            .Build();

        addOffers(TypeOffer.RemoveCrimeLevel.ToInt32(), new OfferControl[] { controlHelpStars });
    }

    /// <summary>
    /// Reacts only to level changes. Five stars outside a tank starts the 10-second wait; any other
    /// state cancels a pending wait.
    /// </summary>
    void Awake_star1a(object sender, PoliceMiscEventArgs ars)
    {
        if (ars.ChangeLevel)
        {
            waitPoliceStars(this.isStars() && !checkEq((int)CategoryVehicle.CAR, (int)CarsKinds.Tank));
        }
    }

    /// <summary>
    /// True while the crime-level wait is pending. It stops a second coroutine from starting.
    /// </summary>
    bool m_StartWaitPoliceStars;

    Coroutine m_CoroutinePoliceStars;

    /// <summary>
    /// Debounce: the offer appears only if the condition holds for 10 seconds. The flag is cleared
    /// inside the callback before showOffer, so a later change can start a new wait.
    /// </summary>
    void waitPoliceStars(bool add)
    {
        if (add)
        {
            if (!m_StartWaitPoliceStars)
            {
                m_StartWaitPoliceStars = true;
                m_CoroutinePoliceStars = this.StartCoroutine(StartWaitAction(10, delegate ()
                {
                    m_StartWaitPoliceStars = false;

                    showOffer(TypeOffer.RemoveCrimeLevel);
                }));
            }
        }
        else
        {
            if (m_StartWaitPoliceStars)
            {
                m_StartWaitPoliceStars = false;

                StopVehRepair(m_CoroutinePoliceStars);
            }
        }
    }

    /// <summary>
    /// Registers three offers with one OffersBuilder, which Builder resets each time. RepairTank
    /// gets an Ad variant for a 50% repair and a Review variant for a full repair without an ad.
    /// RepairCar gets one Ad variant. Each Build result is stored before the builder is reused.
    /// </summary>
    void Awake_repairCarTank()
    {
        OfferControl[] offers = new OfferControl[2];

        TypeOffer type;
        ShowTypeOffer showType;


        Action repair50 = delegate ()
        {
            closeOffer(true, delegate ()
            {
                showRewarded(delegate (bool arg)
                {
                    if (arg)
                    {
                        tryKitVehAndTank(0.5f);
                    }
                });
            });
        };

        Action cancel = delegate ()
        {
            closeOffer(false, null);
        };

        Action repairCar = delegate ()
        {
            closeOffer(true, delegate ()
            {
                showRewarded(delegate (bool arg)
                {
                    if (arg)
                    {
                        tryKitVehAndTank(1.0f);
                    }
                });
            });
        };


        type = TypeOffer.RepairTank;
        showType = ShowTypeOffer.Ad;

        OffersBuilder builder = new OffersBuilder(type, showType, TypeUserMessage.Offer)
            .SetMessageInfo("Танк горит", "Починка танка")
            .AdditionalConditions(thereAreRewardedAds)
            .SetPeriod(periodRepair)
            .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                                   .AddInfo(new UserOfferMessageParams()
                                   {
                                       OnAccept = repair50,
                                       OnCancel = cancel,
                                       UIParams = new UserOfferMessageUIParams()
                                       {
                                           Type = type,
                                           ShowType = showType,
                                           ButtonAcceptMessage = StaticData.RUL ? "Починить(50%)" : "Repair(50%)"
                                       },
                                   })
            );
        offers[0] = builder.Build();


        // The Review variant has no extra condition and plays no ad. Accepting repairs fully and
        // saves a flag that stops checkReview from choosing Review again. Declining adds one
        // refusal to countShowOffers.
        showType = ShowTypeOffer.Review;

        builder.Builder(type, showType, TypeUserMessage.Offer)
            .SetMessageInfo("Танк горит", "Починка танка")
            .AdditionalConditions(null)
            .SetPeriod(periodRepair)
            .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                                   .AddInfo(new UserOfferMessageParams()
                                   {
                                       OnAccept = delegate ()
                                      {
                                          closeOffer(true, delegate ()
                                          {
                                              tryKitVehAndTank(1.0f);

                                              // Stores OfferByReviewRepairTank = 1. loadReview
                                              // then returns 1, so the load < 1 test in
                                              // checkReview fails.
                                              saveReview(TypeOffer.RepairTank.ToString(), 1);
                                          });
                                      },
                                       OnCancel = delegate ()
                                      {
                                          addCountShowingReview(TypeOffer.RepairTank);
                                          closeOffer(false, null);
                                      },
                                       UIParams = new UserOfferMessageUIParams()
                                       {
                                           Type = type,
                                           ShowType = showType,
                                           ButtonAcceptMessage = StaticData.RUL ? "Починить(100%)" : "Repair(100%)"
                                       },
                                   })
            );
        offers[1] = builder.Build();

        // Both RepairTank variants share one key and are told apart by ShowType. A second entry
        // with the same ShowType would never be reached.
        addOffers(TypeOffer.RepairTank.ToInt32(), offers);

        builder.Builder(TypeOffer.RepairCar, ShowTypeOffer.Ad, TypeUserMessage.Offer)
              .SetMessageInfo("Транспорт горит", "Починка транспорта")
              .AdditionalConditions(thereAreRewardedAds)
              .SetPeriod(periodRepair)
              .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                                  .AddInfo(new UserOfferMessageParams()
                                  {
                                      OnAccept = repairCar,
                                      OnCancel = cancel,
                                      UIParams = new UserOfferMessageUIParams()
                                      {
                                          Type = TypeOffer.RepairCar,
                                          ShowType = ShowTypeOffer.Ad,
                                          ButtonAcceptMessage = StaticData.RUL ? "Починить" : "Repair"
                                      },
                                  })
              );
        // offers now points to a new one-element array. The RepairTank array already passed to
        // addOffers keeps both of its entries.
        offers = new OfferControl[] { builder.Build() };
        addOffers(TypeOffer.RepairCar.ToInt32(), offers);
    }

    /// <summary>
    /// Acts on curVeh and does nothing when the player has left it by the time the ad finishes. A
    /// tank gets procentRepair of its MaxLifes, so 0.5 gives half. Any other ground vehicle gets a
    /// repairNow input and SetDefault on its life, so the fraction is not used.
    /// </summary>
    void tryKitVehAndTank(float procentRepair)
    {
        if (curVeh == null) return;

        if (isFullBody(curVeh))
        {
            curVeh.LifeControl.Repair(curVeh.LifeControl.MaxLifes * procentRepair);
        }
        else
        {
            // Reads the controller's current output, sets repairNow and writes it back, so the
            // other fields are sent back as they were read.
            CarInputOutputData inputData = curVeh.linkToController.GetOutput();
            inputData.repairNow = true;
            curVeh.linkToController.SetInput(inputData);
            curVeh.LifeControl.SetDefault();
        }
    }

    /// <summary>
    /// Ground vehicle the player is in, or null. While it is set, its LifeControl.NewChange is
    /// subscribed to setupControlVehAndTank.
    /// </summary>
    GroundVehicle curVeh;

    Coroutine m_CoroutineRepairVeh;

    bool m_StartWaitRepair;

    /// <summary>
    /// Same debounce as the police wait, at 1.5 seconds. The repair offer appears only if the
    /// vehicle stays alive and on fire for that long. A change that ends the fire or the vehicle's
    /// health cancels the pending wait.
    /// </summary>
    void waitRepair(bool add)
    {
        if (add)
        {
            if (!m_StartWaitRepair)
            {
                m_StartWaitRepair = true;
                m_CoroutineRepairVeh = this.StartCoroutine(StartWaitAction(1.5f, delegate ()
                {
                    m_StartWaitRepair = false;

                    showRepairOffer();
                }));
            }
        }
        else
        {
            if (m_StartWaitRepair)
            {
                m_StartWaitRepair = false;

                StopVehRepair(m_CoroutineRepairVeh);
            }
        }
    }

    /// <summary>
    /// Coroutine used by both waits. The callback runs after the delay unless StopCoroutine was
    /// called first.
    /// </summary>
    IEnumerator StartWaitAction(float timer, Action act)
    {
        yield return new WaitForSeconds(timer);

        if (act != null)
            act();
    }

    /// <summary>
    /// On entering a vehicle, detaches from any tracked vehicle and cancels its repair wait, then
    /// tracks the new vehicle if it is a GroundVehicle. Entering a tank cancels the crime-level
    /// wait, matching the tank exclusion in Awake_star1a. Other vehicle types leave curVeh null, so
    /// no repair offer follows.
    /// </summary>
    void Awake_fullActiveReviews(VehicleInfo vehicle)
    {
        if (curVeh != null)
        {
            curVeh.LifeControl.NewChange -= setupControlVehAndTank;
            curVeh = null;
            waitRepair(false);
        }

        if (vehicle == null) return;

        GroundVehicle gv = vehicle as GroundVehicle;

        if (gv != null)
        {
            curVeh = gv;
            // Removing before adding keeps one handler even if the same vehicle is entered again
            // without leaving it.
            gv.LifeControl.NewChange -= setupControlVehAndTank;
            gv.LifeControl.NewChange += setupControlVehAndTank;

            if (isFullBody(gv))
            {
                waitPoliceStars(false);
            }
        }
    }

    /// <summary>
    /// On leaving a vehicle, stops tracking it. If the vehicle is no longer alive the method
    /// returns at once; a pending repair wait then finds curVeh null in showRepairOffer and shows
    /// nothing. Leaving a living tank with five stars shows the crime-level offer at once, without
    /// the 10-second wait.
    /// </summary>
    void Add_starsOffers(VehicleInfo vehicle)
    {
        if (curVeh != null)
        {
            curVeh.LifeControl.NewChange -= setupControlVehAndTank;

            GroundVehicle gv = curVeh;
            curVeh = null;

            if (!gv.LifeControl.Lived) return;

            waitRepair(false);

            if (isFullBody(gv))
            {
                if (isStars())
                {
                    showOffer(TypeOffer.RemoveCrimeLevel);
                }
            }
        }
    }

    bool isCantViewDoubleReward(TypeOffer arg)
    {
        return true;
    }

    bool isCanHelpNotWatching()
    {
        return isCantViewDoubleReward(TypeOffer.RepairCar) || isCantViewDoubleReward(TypeOffer.RepairTank);
    }

    /// <summary>
    /// Chooses the tank or car repair key from the tracked vehicle at the moment the wait ends.
    /// </summary>
    void showRepairOffer()
    {
        if (curVeh == null) return;

        showOffer(isFullBody(curVeh) ? TypeOffer.RepairTank : TypeOffer.RepairCar);
    }


    /// <summary>
    /// Called on every life change of the tracked vehicle; only CarLife reports are handled. Health
    /// is truncated to int, so 0.6 counts as 0 and cancels the wait.
    /// </summary>
    void setupControlVehAndTank(MonoBehaviour c, LifeArgs args)
    {
        CarLife carLife = c as CarLife;
        if (carLife != null)
        {
            int hp = (int)args.Health.Value;
            waitRepair(hp > 0 && carLife.IsFire);
        }
    }

    /// <summary>
    /// Combined offer. After a successful ad, Awake_hpAndAmmo3 refills the stored weapon's ammo and
    /// restores health.
    /// </summary>
    void Awake_hpAndAmmo()
    {
        Action addFullHPAndAmmo = delegate ()
        {
            closeOffer(true, delegate ()
            {
                this.showRewarded(delegate (bool arg)
                {
                    this.Awake_hpAndAmmo3(arg);
                });
            });
        };

        Action cancel = delegate ()
        {
            closeOffer(false, null);
        };

        TypeOffer type = TypeOffer.FillHpAndAmmo;
        OfferControl controlHelpActionHealth = new OffersBuilder(type, ShowTypeOffer.Ad, m_MsgTypeChangeHealthAndAmmo)
                                              .SetMessageInfo("Мало хп и патронов", "Восстановление хп и пополнение патронов")
                                              .AdditionalConditions(thereAreRewardedAds)
                                              .SetPeriod(periodHpAndAmmo)
                                              .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                                                .AddInfo(new UserHintMessageControllerParams()
                                                {
                                                    ShowTime = m_TimeViewHint,
                                                    OnAccept = addFullHPAndAmmo,
                                                    OnCancel = cancel,
                                                    UIParams = new UserMessageUIParams()
                                                    {
                                                        isAccept = true,
                                                        mainSprite = SpriteData.I.Health,
                                                    },
                                                })
                                                .AddInfo(new UserDialogMessageParams()
                                                {
                                                    OnAccept = addFullHPAndAmmo,
                                                    OnCancel = cancel,
                                                    UIParams = new UserMessageUIParams()
                                                    {
                                                        isAccept = true,
                                                        main = StaticData.RUL
                                                                      ? "Восстановить здоровье и получить обойм(+1)"
                                                                      : "Full Health and get cages(+1)",
                                                        cancel = StaticData.RUL ? "Отмена" : "Cancel",
                                                        accept = StaticData.RUL ? "Пополнить" : "Accept",
                                                        cancelSprite = null,
                                                        IsADS = true,
                                                        acceptSprite = SpriteData.I.AdVideoWatch,
                                                    }
                                                })
                                                )
                .Build();
        addOffers(type.ToInt32(), new OfferControl[] { controlHelpActionHealth });
    }

    /// <summary>
    /// GetTank offer with no additional condition. No handler in this class requests it, so it
    /// appears only when showOffer is called with GetTank from outside.
    /// </summary>
    void Awake_hpAndAmmo2()
    {
        TypeOffer type = TypeOffer.GetTank;
        ShowTypeOffer st = ShowTypeOffer.Ad;
        OfferControl offerControl = new OffersBuilder(type, st, TypeUserMessage.Offer)
                                           .SetMessageInfo("Получить танк", "Получение танка")
                                           .AdditionalConditions(null)
                                           .SetPeriod(periodGetTank)
                                           .SetModuleSHow(new OfferShowModule() { ShowMessage = ShowDefaultUIUserMessagePanel }
                                                               .AddInfo(new UserOfferMessageParams()
                                                               {
                                                                   OnAccept = delegate ()
                                                                  {
                                                                      closeOffer(true, delegate ()
                                                                      {

                                                                          showRewarded(delegate (bool arg)
                                                                          {
                                                                              if (arg)
                                                                              {
                                                                                  BonusesController.Instance.BonusEntryTank();
                                                                              }
                                                                          });

                                                                      });
                                                                  },
                                                                   OnCancel = delegate ()
                                                                  {
                                                                      closeOffer(false, null);
                                                                  },
                                                                   UIParams = new UserOfferMessageUIParams()
                                                                   {
                                                                       Type = type,
                                                                       ShowType = st,
                                                                       ButtonAcceptMessage = StaticData.RUL ? "Получить" : "Get"
                                                                   },
                                                               })
                                               )
                                           .Build();

        addOffers(type.ToInt32(), new OfferControl[] { offerControl });
    }

    void Awake_hpAndAmmo3(bool watch)
    {
        if (watch)
        {
            fillAmmo();
            addFullHealth();
        }
    }

    /// <summary>
    /// Requires Player.Info HP above 0 and below (int)(Health * 0.3). With Health 100 the limit is
    /// 30, so HP 29 qualifies. With force the caller has already found an empty weapon; without
    /// force, the current weapon is checked and stored here. The request ignores the shared
    /// cooldown.
    /// </summary>
    void Awake_hpAndAmmo4(bool force = false)
    {
        bool extraHelpAmmoAndHealth = false;
        if (Player.Info.LifeControl.HP > 0 && Player.Info.LifeControl.HP < (int)(Player.Info.LifeControl.Health * 0.3f))
        {
            if (force)
            {
                extraHelpAmmoAndHealth = true;
            }
            else
            {
                if (isAmmo(PlayerController.I.ControlWeapon.CurrentWeapon))
                {
                    idWeaponFromAmmo = PlayerController.I.ControlWeapon.CurrentTypeWeapon;
                    extraHelpAmmoAndHealth = true;
                }
            }
        }

        if (extraHelpAmmoAndHealth)
            showOffer(TypeOffer.FillHpAndAmmo, true);
    }

    /// <summary>
    /// Reports the outcome first, then runs act. Reporting sets m_OfferArgs.Type to None, so a
    /// second close of the same offer is not reported again.
    /// </summary>
    void closeOffer(bool accepted, Action act = null)
    {
        reallyShowOffer(accepted ? OfferArgs.Accept : OfferArgs.Cancel);

        if (act != null)
            act();
    }

    public void setShowOff(TypeOffer type, TypeUserMessage messageType, ShowTypeOffer showType = ShowTypeOffer.Ad)
    {
    }

    /// <summary>
    /// Unknown keys are ignored. Registering the key again with addOffers clears the flag.
    /// </summary>
    public void blockOffer(TypeOffer offer, bool block = true)
    {
        OfferControlByKey key;
        if (m_OffersDict.TryGetValue(offer.ToInt32(), out key))
        {
            key.Block = block;
        }
    }

    /// <summary>
    /// Tries the first variant of the key that has the given ShowType. It returns false when the
    /// controller is blocked, the key is not registered or is blocked, no variant matches, or
    /// item.Show refuses. On success it fills the shared args, tracks the offer and restarts the
    /// shared cooldown.
    /// </summary>
    public bool addLastActiveOffers(TypeOffer offer, ShowTypeOffer type, bool cleanActiveOffers = false)
    {
        if (m_Block) return false;

        OfferControlByKey key;
        if (!m_OffersDict.TryGetValue(offer.ToInt32(), out key))
            return false;
        if (key.Block) return false;

        foreach (OfferControl item in key.Offers)
        {
            if (item.ShowType == type)
            {
                // Active offers are hidden before Show either when the caller forces it or when
                // the variant reports that it can show.
                if (cleanActiveOffers || item.CanShow)
                {
                    cleanAllActiveModules();
                }

                bool shown = item.Show(cleanActiveOffers);

                if (shown)
                {
                    // Only one offer's args are held. A later show overwrites them, and closeOffer
                    // reports whichever offer was shown last.
                    m_OfferArgs.Set(offer, type, item.MessageType);

                    m_OfferArgs.Event = item.Event;
                    m_OfferArgs.Description = item.Description;

                    m_LastActiveOffers.Add(item);

                    m_TimeBetweenOffers.Start();
                }

                return shown;
            }
        }

        return false;
    }

    /// <summary>
    /// Hides each tracked offer's message type, then forgets all of them.
    /// </summary>
    void cleanAllActiveModules()
    {
        for (int i = m_LastActiveOffers.Count - 1; i >= 0; i--)
        {
            ManagerUserMessages.Hide(m_LastActiveOffers[i].MessageType);
        }

        m_LastActiveOffers.Clear();
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not skip entries. Every tracked offer with this message
    /// type is removed.
    /// </summary>
    void removeFromLastActive(TypeUserMessage typeMessage)
    {
        for (int i = m_LastActiveOffers.Count - 1; i >= 0; i--)
        {
            if (m_LastActiveOffers[i].MessageType == typeMessage)
            {
                m_LastActiveOffers.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Entry point for every trigger. With thisTypeReview true, the cooldown and the review choice
    /// are skipped and active offers are cleared before showing. Example: RepairTank with count 0,
    /// no saved flag and countReviewForRepairTank 1 selects Review. If no Review variant can be
    /// shown, the Ad variant is tried.
    /// </summary>
    public void showOffer(TypeOffer t, bool ignoreTimeBetween = false, bool thisTypeReview = false)
    {
        if (m_Block) return;

        if (thisTypeReview)
        {
            ignoreTimeBetween = true;
        }

        if (!ignoreTimeBetween)
        {
            if (!m_TimeBetweenOffers.IsPeriodPassed())
            {
                return;
            }
        }

        ShowTypeOffer st = ShowTypeOffer.Ad;

        if (!thisTypeReview)
        {
            int countShow = getCountShowingReview(t);

            if (checkReview(t, countShow))
            {
                st = ShowTypeOffer.Review;
            }
        }

        if (!addLastActiveOffers(t, st, thisTypeReview))
        {
            if (st != ShowTypeOffer.Ad)
            {
                st = ShowTypeOffer.Ad;
                addLastActiveOffers(t, st, thisTypeReview);
            }
        }
    }

    /// <summary>
    /// Raises ShowOfferEvent for the offer in m_OfferArgs, marks it closed by setting Type to None,
    /// and stops tracking its message type. Returns early for -1 or when no offer is open.
    /// </summary>
    private void reallyShowOffer(int arg)
    {
        if (arg == -1) return;
        if (m_OfferArgs.Type == TypeOffer.None) return;

        m_OfferArgs.State = arg;

        if (ShowOfferEvent != null)
        {
            ShowOfferEvent(m_OfferArgs);
        }

        m_OfferArgs.Type = TypeOffer.None;
        removeFromLastActive(m_OfferArgs.MessageType);
    }

    /// <summary>
    /// Only RepairTank has a review variant; every other type uses Ad.
    /// </summary>
    bool checkReview(TypeOffer t, int countShow)
    {
        if (t != TypeOffer.RepairTank) return false;

        return checkReview(countShow, loadReview(t.ToString()));
    }

    /// <summary>
    /// Review is chosen while the number of refusals is below countReviewForRepairTank and no
    /// review has been saved.
    /// </summary>
    bool checkReview(int countShow, int load)
    {
        return countShow < countReviewForRepairTank && load < 1;
    }

    void setCountShowingReview(TypeOffer key, int value)
    {
        countShowOffers[key.ToInt32()] = value;
    }

    int getCountShowingReview(TypeOffer key)
    {
        return countShowOffers[key.ToInt32()];
    }

    /// <summary>
    /// Incremented only when the review variant is declined. It lives only in memory, while the
    /// saved review flag is stored in PlayerPrefs.
    /// </summary>
    void addCountShowingReview(TypeOffer key)
    {
        countShowOffers[key.ToInt32()]++;
    }

    /// <summary>
    /// The key is OfferByReview followed by the offer name, for example OfferByReviewRepairTank.
    /// </summary>
    void saveReview(string key, int value)
    {
        PlayerPrefs.SetInt("OfferByReview" + key, value);
    }

    /// <summary>
    /// Returns defau, 0 unless given, when the key has never been saved.
    /// </summary>
    int loadReview(string key, int defau = 0)
    {
        return PlayerPrefs.GetInt("OfferByReview" + key, defau);
    }
}
