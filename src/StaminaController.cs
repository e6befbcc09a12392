/*
 * Plain class driven by its owner calling Update(deltaTime) each frame after setting the Wants
 * flags. Each update spends stamina on sprinting, advances or finishes a strong-attack charge,
 * then recovers stamina. The stamina stat's onChange handler clamps the value to [0, max] and
 * refreshes the bar. When stamina hits zero, sprinting and new strong attacks stay blocked until
 * it is full again. A strong attack charges toward the weapon's cost; success deducts that cost
 * and adds a cooldown, and start and finish are reported through the two events.
 */
using System;
using UnityEngine;

public class StaminaController
{
    /// <summary>
    /// Used when there is no weapon model or the weapon has no StrongAttackStaminaCost stat.
    /// </summary>
    private readonly float STRONG_ATTACK_STAMINA_DEFAULT_COST = 40.0f;
    private readonly float STRONG_ATTACK_CHARGE_DEFAULT_SPEED = 60.0f;
    private readonly float STRONG_ATTACK_COOL_DOWN_TIME = 1.0f;

    /// <summary>
    /// Both events start as no-ops, so they can be invoked without null checks.
    /// </summary>
    public Action OnStartStrongAttack = () => { };
    public Action<StrongAttackResult> OnFinishStrongAttack = (StrongAttackResult a) => { };
    
    private readonly Transform _playerTransorm;
    private readonly Func<bool> _playerCanSprint;
    private readonly Func<ItemModel> _currentWeaponModel;
    
    private readonly Stat _stamina; //keeps player stamina
    private readonly Stat _sprintStamina; //Amount of stamina to be spent while sprinting
    private readonly Stat _maxStamina; //Maximum stamina of the player
    private readonly Stat _recoveryStamina; //Amount of stamina which will be restore in one second to the player
    private readonly Stat _staminaCharge; //Speed of strong attack stamina charge

    private StatBarController _barController;

    /// <summary>
    /// Set when stamina reaches 0 and cleared only at max stamina; while set, sprinting and
    /// starting a strong attack are refused.
    /// </summary>
    private bool m_StaminaUseBlocked;
    /// <summary>
    /// False after any frame spent sprinting, which pauses recovery for that update.
    /// </summary>
    private bool m_CanRecovery; //Flag impacting on recovery process

    public bool WantsToSprint;
    public bool WantsToChargeStrongAttack;
    public bool WantsToThrowWeapon;

    private bool m_IsInStrongAttack;
    private float m_CurrentStrongAttackCharge; //Amount of stamina collected for strong attack at the moment
    private float m_NextStrongAttackTime; //Next time a strong attack is allowed for use

    public StaminaController(Transform playerTransform, Func<bool> playerCanSprint, Func<ItemModel> currentWeaponModel,
        Stat stamina, Stat recoveryStamina, Stat staminaCharge, Stat sprintStamina, Stat maxStamina)
    {
        if (playerTransform == null)
        {
            throw new ArgumentException("Player transfrom is null in StaminaConrtoller constructor");
        }
        if (playerCanSprint == null)
        {
            throw new ArgumentException("playerCanSprint delegate is null in StaminaConrtoller constructor");
        }
        if(currentWeaponModel == null)
        {
            throw new ArgumentException("currentWeaponModel delegate is null in StaminaConrtoller constructor");
        }
        if(stamina == null)
        {
            throw new ArgumentException("Stamina is null in StaminaConrtoller constructor");
        }
        if(recoveryStamina == null)
        {
            throw new ArgumentException("SprintStamina is null in StaminaConrtoller constructor");
        }
        if(staminaCharge == null)
        {
            throw new ArgumentException("Stamina Charge is null in StaminaConrtoller constructor");
        }
        if(sprintStamina == null)
        {
            throw new ArgumentException("RecoveryStamina is null in StaminaConrtoller constructor");
        }
        if (maxStamina == null)
        {
            throw new ArgumentException("MaxStamina is null in StaminaConrtoller constructor");
        }

        _playerTransorm = playerTransform;
        _playerCanSprint = playerCanSprint;
        _currentWeaponModel = currentWeaponModel;

        _stamina = stamina;
        _recoveryStamina = recoveryStamina;
        _staminaCharge = staminaCharge;
        _sprintStamina = sprintStamina;
        _maxStamina = maxStamina;

        // Because of this subscription, any change to the stamina stat from anywhere runs the
        // clamp and block logic in OnChanged.
        _stamina.onChange += OnChanged;
    }

    /// <summary>
    /// Creates the stamina bar on the player transform on first use.
    /// </summary>
    private StatBarController BarController
    {
        get
        {
            if (_barController == null)
            {
                _barController = StatBarController.Create(_playerTransorm, StatBarType.StaminaBar);
            }

            return _barController;
        }
    }
    
    public bool InStrongAttack
    {
        get
        {
            return m_IsInStrongAttack;
        }
        // Each real change of state resets the charge, so both starting and finishing leave it at
        // 0.
        private set
        {
            if(m_IsInStrongAttack == value)
            {
                return;
            }

            m_IsInStrongAttack = value;
            m_CurrentStrongAttackCharge = 0.0f;
        }
    }

    /// <summary>
    /// Read fresh on each access, so switching weapons mid-charge changes the target cost.
    /// </summary>
    private float StrongAttackStaminaCost
    {
        get
        {
            if (_currentWeaponModel.Invoke() == null)
            {
                return STRONG_ATTACK_STAMINA_DEFAULT_COST;
            }

            var staminaCost = _currentWeaponModel.Invoke().Get(StatType.StrongAttackStaminaCost);
            if (staminaCost == null)
            {
                return STRONG_ATTACK_STAMINA_DEFAULT_COST;
            }

            return staminaCost.value;
        }
    }
    private float StrongAttackChargeSpeed
    {
        get
        {
            if (_staminaCharge == null)
            {
                return STRONG_ATTACK_CHARGE_DEFAULT_SPEED;
            }

            return _staminaCharge.value;
        }
    }

    /// <summary>
    /// Exact equality works because UpdateStrongAttack caps the charge at the cost. With cost 40
    /// and speed 60, 0.7 s gives 42, which is capped to 40.
    /// </summary>
    private bool IsStrongAttackReady
    {
        get
        {
            return m_CurrentStrongAttackCharge == StrongAttackStaminaCost;
        }
    }

    private bool HasStaminaToStartStrongAttack
    {
        get
        {
            return _stamina.value >= StrongAttackStaminaCost;
        }
    }

    public bool InSprint
    {
        get
        {
            return WantsToSprint && CanSprint;
        }
    }

    /// <summary>
    /// Regular attacks are refused during a strong attack and until the cooldown time has passed.
    /// </summary>
    public bool AllowsRegularAttack
    {
        get
        {
            return !InStrongAttack && StrongAttackCooledDown;
        }
    }
    private bool CanSprint
    {
        get
        {
            return _playerCanSprint.Invoke() && !m_StaminaUseBlocked;
        }
    }
    private bool CanStartStrongAttack
    {
        get
        {
            return !InStrongAttack && 
                   HasStaminaToStartStrongAttack &&
                   !InSprint && 
                   !m_StaminaUseBlocked &&
                   StrongAttackCooledDown;
        }
    }
    private bool StrongAttackCooledDown
    {
        get
        {
            // Strictly greater, so a time set to the current Time.time only clears on a later
            // frame.
            return Time.time > m_NextStrongAttackTime;
        }
    }

    /// <summary>
    /// Order matters: SpendToSprint sets m_CanRecovery before Recovery reads it in the same update.
    /// </summary>
    public void Update(float deltaTime)
    {
        SpendToSprint(deltaTime);
        UpdateStrongAttack(deltaTime);     
        Recovery(deltaTime);
    }

    private  void UpdateStrongAttack(float deltaTime)
    {
        if(InStrongAttack)
        {
            // Starting to sprint mid-charge aborts the attack as a Failure.
            if(InSprint)
            {
                FinishStrongAttack(StrongAttackResult.Failure);
            }
            else
            {
                if(!WantsToChargeStrongAttack)
                {
                    // Releasing the charge succeeds as melee only when it is full.
                    FinishStrongAttack(IsStrongAttackReady ? StrongAttackResult.SuccessMelee : StrongAttackResult.Failure);
                }
                else
                {
                    // A throw happens only while the charge is still held and full; otherwise
                    // charging goes on.
                    if (WantsToThrowWeapon == true && IsStrongAttackReady == true)
                    {
                        FinishStrongAttack(IsStrongAttackReady ? StrongAttackResult.SuccessThrow : StrongAttackResult.Failure);
                        // Returning skips the charge step; the other finishes reach it with
                        // InStrongAttack already false.
                        return;
                    }
                }
            }
        }
        else if(WantsToChargeStrongAttack && CanStartStrongAttack)
        {
            StartStrongAttack();
        }

        if(InStrongAttack)
        {
            // The charge grows linearly with time. The bar shows it as a fraction of max stamina,
            // so 30 of 100 shows 0.3.
            m_CurrentStrongAttackCharge += deltaTime * StrongAttackChargeSpeed;

            if (m_CurrentStrongAttackCharge > StrongAttackStaminaCost)
            {
                m_CurrentStrongAttackCharge = StrongAttackStaminaCost;
                // Once full, each later frame pushes the charge past the cost again, so the cap
                // and this flash call repeat every frame.
                BarController.StartFlashAllocateBar(ColorSystem.WhiteColor);
            }                    

            BarController.AllocateProgress(m_CurrentStrongAttackCharge / _maxStamina.value);
        }        
    }

    private void StartStrongAttack()
    {
        InStrongAttack = true;
        OnStartStrongAttack();
    }
    
    private void FinishStrongAttack(StrongAttackResult attackResult)
    {
        // A Failure makes the next attack available on a later frame; a success deducts the cost
        // through the stat and adds one second of cooldown.
        m_NextStrongAttackTime = Time.time;

        if(attackResult != StrongAttackResult.Failure)
        {
            _stamina.value -= StrongAttackStaminaCost;
            m_NextStrongAttackTime++;
        }

        BarController.StopFlashAllocateBar();
        BarController.SetProgress(_stamina.value / _maxStamina.value);

        OnFinishStrongAttack(attackResult);

        // Cleared last, so OnFinishStrongAttack handlers still see InStrongAttack as true.
        InStrongAttack = false;
    }

    private void SpendToSprint(float deltaTime)
    {
        if (InSprint)
        {
            // Drains stamina per second of sprint; a rate of 20 over 0.5 s costs 10.
            _stamina.value -= deltaTime * _sprintStamina.value;
            m_CanRecovery = false;
        }
        else
        {
            m_CanRecovery = true;
        }
    }
    
    private void Recovery(float deltaTime)
    {
        // Recovery pauses during a strong attack, during the cooldown, after a sprinting frame,
        // and at max stamina.
        if (InStrongAttack || !StrongAttackCooledDown || !m_CanRecovery || _stamina.value == _maxStamina.value)
        {
            return;
        }

        _stamina.value += deltaTime * _recoveryStamina.value;
    }

    private void OnChanged(Stat stamina)
    {
        if (stamina.value >= _maxStamina.value)
        {
            stamina.value = _maxStamina.value;
        }
        if (stamina.value < 0.0f)
        {
            stamina.value = 0.0f;
        }

        BarController.SetProgress(stamina.value / _maxStamina.value);

        // The block is set once when stamina hits 0 and lifts only at full stamina; with max 100,
        // sprinting stays unavailable at 99.
        if (stamina.value == 0.0f && !m_StaminaUseBlocked)
        {
            m_StaminaUseBlocked = true;
            BarController.StartFlashMainBar(ColorSystem.RedColor);
        }
        if (stamina.value == _maxStamina.value && m_StaminaUseBlocked)
        {
            m_StaminaUseBlocked = false;
            BarController.StopFlashMainBar();
        }
    }
}
