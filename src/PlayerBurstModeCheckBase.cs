/*
 * Tracks a burst gauge and a super burst gauge for a player and fires the matching callbacks.
 * AddBurstGage fills the burst gauge; each time it fills, it wraps, adds one step to the super
 * gauge and triggers a burst. Each full super gauge adds one stored charge, and procSuperBurst
 * spends a charge. After setDisablement hooks the character's disablement events, bursts triggered
 * while disabled are counted and replayed when it ends.
 */
using UnityEngine;

public class PlayerBurstModeCheckBase {
	public System.Action burstModeAction;
	public System.Action superBurstModeAction;

	/// <summary>
	/// Starts at zero and changes only by adding in SetBurstMaxInformation or subtracting in
	/// SetReduceBurstMaxGage, so repeated calls stack rather than replace.
	/// </summary>
	private float _burstGageMax;
	private float _superBurstGageMax=2f;
	private int _superBurstCountMax=1;

	private float _burstGage;
	private float   _superBurstGage;
	private int     _superBurstCount;

	private bool    ownerGroggy;
	/// <summary>
	/// Number of bursts triggered while ownerGroggy was set; procDisablementEnd fires them.
	/// </summary>
	private int     burstAccumulation;

	public PlayerBurstModeCheckBase()
	{
	}

	public void SetBurstMaxInformation(float burstGageMax, float superBurstGageMax, int superBurstCountMax)
	{
		_burstGageMax += burstGageMax;
		_superBurstGageMax = superBurstGageMax;
		_superBurstCountMax = superBurstCountMax;
	}

	public void SetBurstInformation(float burstGage, float superBurstGage, int superBurstCount)
	{
		_burstGage = burstGage;
		_superBurstGage = superBurstGage;
        _superBurstCount = superBurstCount;

        // An owned capsule adds one charge; if that reaches the cap, the super gauge is shown as
        // full.
        if (LobbyItemManager.checkPurchaedLobbyItem(LobbyItemType.SuperBurstCapsule))
        {
            _superBurstCount++;
            if (_superBurstCount >= _superBurstCountMax)
            {
                _superBurstGage = _superBurstGageMax;
            }
        }
    }

	public void SetReduceBurstMaxGage(float value)
	{
		_burstGageMax -= value;
	}

	public void SaveBurstInformation()
	{
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.burstGage, _burstGage);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.superBurstGage, _superBurstGage);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.superBurstCount, _superBurstCount);
	}

    int bonusGoldToSoul;
    public void settingArtifactBonusProc(ArtifactManager artifactMgr)
    {
        float ability = 0;
        bonusGoldToSoul = 0;
        if (artifactMgr.getAbility(ArtifactBonusType.SoulAndGold, out ability))
            bonusGoldToSoul += (int)ability;
        //Set Ability
        if (artifactMgr.getSetAbility(ArtifactBonusType.SoulAndGold, out ability))
            bonusGoldToSoul += (int)ability;
    }

	public void AddBurstGage(float value)
	{
		_burstGage += value;
        // Checked after adding and before wrapping: a gauge of 8 plus 2 gives 10, which pays gold.
        if (0 < bonusGoldToSoul && _burstGage % 10 == 0)
            GoldManager.GetGoldCoin(bonusGoldToSoul);

		if(_burstGage >= _burstGageMax)
		{
			// Keeps the overflow: with a max of 100, a gauge of 95 plus 10 becomes 5.
			_burstGage %= _burstGageMax;
            addSuperBurstGage();
            procBurst(false);
        }
    }
	
	public void procBurst(bool applyGageZero)
	{
		if(burstModeAction != null)
		{
            if (ownerGroggy)
            {
                ++burstAccumulation;
            }
            else
			    burstModeAction();
		}

        // A forced burst also adds a super gauge step unless that gauge is already full, then
        // empties the burst gauge.
        if (applyGageZero)
        {
            if (_superBurstGage < _superBurstGageMax)
                addSuperBurstGage();
            _burstGage = 0f;
        }
    }
	
	public void procSuperBurst( )
	{
        if (_superBurstCount <= 0)
            return;
        --_superBurstCount;
        if (superBurstModeAction != null)
		{
			superBurstModeAction();
		}
		
		// The gauge resets only when full, so a partly filled gauge keeps its progress after a
		// charge is spent.
		if(_superBurstGage >= _superBurstGageMax)
		{
			_superBurstGage = 0f;
		}
	}
	
	public float GetBurstGagePercentage()
	{
		return Mathf.Clamp01(_burstGage / _burstGageMax);
	}
	
	public float GetSuperBurstGagePercentage()
	{
		return Mathf.Clamp01(_superBurstGage / _superBurstGageMax);
	}

    public int GetSuperBurstCount()
    {
        return _superBurstCount;
    }

    public void setDisablement(CharacterManagerBase characterMgr)
    {
        characterMgr.disablementStart += procDisablementStart;
        characterMgr.disablementEnd += procDisablementEnd;
    }
    public void ResetBurstModeAction()
    {
        burstModeAction = null;
    }
    public void ResetSuperBurstModeAction()
    {
        superBurstModeAction = null;
    }

    void procDisablementStart()
    {
        ownerGroggy = true;
    }

    void procDisablementEnd()
    {
        ownerGroggy = false;
        // Only one stored burst fires per end event; the rest wait for later end events.
        if (0 < burstAccumulation)
        {
            --burstAccumulation;
            if (burstModeAction != null)
                burstModeAction();
        }
    }

    void addSuperBurstGage()
    {
        // Each call adds 1. With a max of 2 and a gauge of 1, the gauge reaches 2, wraps to 0 and
        // adds a charge; if that hits the charge cap, the gauge is held at 2.
        if (_superBurstCount < _superBurstCountMax)
        {
            _superBurstGage++;
            if (_superBurstGage >= _superBurstGageMax)
            {
                _superBurstGage %= _superBurstGageMax;
                _superBurstCount++;
                if (_superBurstCount >= _superBurstCountMax)
                {
                    _superBurstGage = _superBurstGageMax;
                }
            }
        }
    }
}
