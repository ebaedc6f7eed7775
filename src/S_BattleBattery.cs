/*
 * Holds one tower's battery health in a BatteryState and reports every change through
 * OnBatteryValueChanged, which Initialize connects to an optional S_BatteryIndicator. Initialize
 * should run first: it sets the tower link, subscribes the indicator, builds the state at full
 * value and hides the two core objects. TakeDamage is the main path. It lowers the value, raises
 * OnBatteryTakeDamage, may restore the value in an online match, fires the comeback once at half
 * health, and runs BatteryDestroyed when the value crosses zero. SyncBatteryValue applies an
 * outside value and is the one path that sets destroyed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Framework.Common.Event;
using UnityEngine;

public class S_BattleBattery : S_TowerObject
{
    /// <summary>
    /// TakeDamage and DestroySelf return at once while this is set; SetBatteryValue and
    /// SyncBatteryValue still apply.
    /// </summary>
    public bool immune; // 무적

    public int batteryId;

    public UnitBattleRole unitRole;

    public BatteryRank batteryRank;

    [SerializeField]
    BatteryState _batteryState;

    [SerializeField]
    bool isLeft;

    [SerializeField]
    Animator comebackAnim;

    GameObject _batteryIndicator;

    GameObject leftCore;
    GameObject rightCore;

    Vector3 coreOffset = new Vector2(-0.868f, -0.5909998f);

    Vector2 initialLocation = new Vector3(6.1f, 2.1f);
    Vector2 leftTargetLocation = new Vector2(-3.7f, -4.2f);
    Vector2 rightTargetLocation = new Vector2(4.2f, -4.2f);

    float _batteryMaxHealth;

    Vector3 zeroVector = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Set only by SyncBatteryValue; until then, TakeDamage in an online match will not leave a
    /// battery with isLeft false at zero.
    /// </summary>
    private bool destroyed = false;

    /// <summary>
    /// Reset by Initialize, so the comeback fires at most once per initialization.
    /// </summary>
    private bool triggeredComeback = false;

    public event System.EventHandler OnBatteryDestroyed;
    public event System.EventHandler<BatteryState> OnBatteryValueChanged;
    public event System.EventHandler<DamageInfo> OnBatteryTakeDamage;

    public bool BatteryFull
    {
        get
        {
            // Exact comparison, so a value even slightly below full does not count.
            return _batteryState.NormalizedValue == 1;
        }
    }

    public bool BatteryActive
    {
        get
        {
            return _batteryState.NormalizedValue > 0;
        }
    }

    public float BatteryMaxHealth
    {
        get
        {
            return _batteryMaxHealth;
        }
    }

    public double BatteryNormalizedHealth
    {
        get
        {
            return _batteryState.NormalizedValue;
        }
    }

    public bool BatteryStateDestroyed
    {
        get
        {
            return _batteryState.NormalizedValue <= 0;
        }
    }

    /// <summary>
    /// Order: destruction animation and indicator first, then OnBatteryDestroyed listeners, camera
    /// shake, and a vibration when the game manager has vibration on.
    /// </summary>
    private void BatteryDestroyed()
    {
        ShowBatteryDestroyedAnim();

        if (OnBatteryDestroyed != null)
            OnBatteryDestroyed(this, null);

        Camera.main.GetComponent<C_Camera>().ShakeCamera(0.015f, 0.5f);

        if (C_GameManager.Instance.VibrationActive)
        {
            Handheld.Vibrate();
        }
    }

    private void ActivateComeback()
    {
        comebackAnim.Play("Comeback", 0);

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Catchup_Lightning);
        }

        if (controllerTower != null && controllerTower.towerControl != null)
            controllerTower.towerControl.ActivateComeback();
    }

    public void Initialize(C_Tower controllerTower, S_BatteryIndicator indicator, float valueMin, float valueMax)
    {
        towerObjectType = TowerObjectType.BATTERY;

        towerId = controllerTower.towerId;

        this.controllerTower = controllerTower;

        if (indicator != null)
        {
            _batteryIndicator = indicator.gameObject;

            // Each call adds these handlers again, so a second Initialize with the same indicator
            // makes every update run twice.
            OnBatteryValueChanged += indicator.SetBatteryValue;

            OnBatteryValueChanged += indicator.UpdateBatteryColor;

            OnBatteryTakeDamage += indicator.UpdateBatteryAlphaColor;
        }

        triggeredComeback = false;

        _batteryState = new BatteryState(valueMin, valueMax);
        _batteryMaxHealth = valueMax;

        // Raises the value-changed event at once, so a subscribed indicator starts out showing a
        // full battery.
        SetBatteryValue(valueMax);


        leftCore = controllerTower.controllerBattle.transform.Find("BatteryCoreCanvas/LeftCore").gameObject;
        rightCore = controllerTower.controllerBattle.transform.Find("BatteryCoreCanvas/RightCore").gameObject;

        leftCore.SetActive(false);
        rightCore.SetActive(false);
    }

    public void ShowBatteryDestroyedAnim()
    {
        GetComponent<BoxCollider2D>().enabled = false;

        // Notifies the indicator from Initialize, if one was given.
        if (_batteryIndicator != null)
            _batteryIndicator.GetComponent<S_BatteryIndicator>().OnBatteryDestroyed();

        EventDispatcher.TriggerEvent("PhoneEvent.Vibrate");

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SOUND_SFX_Tower_Destroy);
        }
    }

    /// <summary>
    /// This method, SetNormalizedBatteryValue and IncrementBatteryValue all write the state and
    /// pass the same BatteryState instance to OnBatteryValueChanged.
    /// </summary>
    public void SetBatteryValue(double value)
    {
        _batteryState.Value = value;

        if(OnBatteryValueChanged != null)
            OnBatteryValueChanged(this, _batteryState);
    }

    public void SetNormalizedBatteryValue(double normalizedValue)
    {
        // Scales by maxValue only; with a max of 200, an input of 0.5 sets the value to 100.
        _batteryState.Value = normalizedValue * _batteryState.maxValue;

        if (OnBatteryValueChanged != null)
            OnBatteryValueChanged(this, _batteryState);
    }

    public void IncrementBatteryValue(double value)
    {
        _batteryState.Value += value;

        if (OnBatteryValueChanged != null)
            OnBatteryValueChanged(this, _batteryState);
    }

    public void TakeDamage(double damage, bool isCritical, float yPos = 9999f)
    {
        if (immune)
            return;

        double prevVal = (double)_batteryState.Value;

        // Negative damage raises the value. Zero damage still raises the value-changed event but,
        // by the check below, no damage event.
        IncrementBatteryValue(damage * -1);

        // Always put the damage after incrementing battery value, because the yield value dependes on it.
        if (damage != 0 && OnBatteryTakeDamage != null)
            OnBatteryTakeDamage(this, new DamageInfo(damage, this, isCritical, yPos));


        if (PhotonNetwork.connectionState == ConnectionState.Connected)
        {
            // Online, when this hit brings a battery with isLeft false to zero, its earlier value
            // is put back, so the destruction check below stays false. Until destroyed is set,
            // only SyncBatteryValue can finish it.
            if (!isLeft && (double)_batteryState.Value <= 0 && !destroyed)
            {
                SetBatteryValue(prevVal);
            }
        }

        // Fires on the first hit that leaves normalized health at or below 0.5, including a hit
        // that also destroys the battery.
        if ((double)_batteryState.NormalizedValue <= 0.5 && !triggeredComeback)
        {
            triggeredComeback = true;
            ActivateComeback();
        }

        // Fires only when this hit takes health from above zero to zero or below.
        if ((double)_batteryState.Value <= 0 && prevVal > 0)
            BatteryDestroyed();
    }

    public void DestroySelf()
    {
        if (immune)
            return;

        // Subtracts the whole current value. Unlike TakeDamage, nothing tests the earlier value,
        // so a battery already at zero runs BatteryDestroyed again.
        IncrementBatteryValue((double)_batteryState.Value * -1);

        if ((double)_batteryState.Value <= 0)
            BatteryDestroyed();
    }

    public void SyncBatteryValue(double _value)
    {
        // Once the value is exactly zero, later syncs are ignored, so this path runs
        // BatteryDestroyed only once.
        if (_batteryState.Value == 0)
            return;

        SetBatteryValue(_value);

        if ((double)_batteryState.Value <= 0)
        {
            destroyed = true;
            BatteryDestroyed();
        }
    }

    public void SetCoreMaxValue(double _curr, double _max)
    {
        // Rebuilds the state keeping the old minimum. No event is raised, so the indicator keeps
        // its old display, and BatteryMaxHealth keeps the Initialize value.
        _batteryState = new BatteryState(_batteryState.minValue, _max);
        _batteryState.Value = _curr;
    }

    public double GetBatteryValue()
    {
        return _batteryState.Value;
    }

    public double GetBatteryMaxValue()
    {
        return _batteryState.maxValue;
    }
}
