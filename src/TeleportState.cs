/*
 * Shows the three teleport conditions (crystal quality, electronics and generators) as red or
 * normal indicators and keeps each as a flag. GetTeleportState counts how many are satisfied,
 * which gives a value from 0 to 3. Start sets the defaults to electronics ready and the other two
 * not ready, so the count is 1 until a setter changes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TeleportState : MonoBehaviour
{
	public CanvasGroup myCanvasGroup;
	public Image crystalQualityImage;
	public Image electronicsImage;
	public Image generatorsImage;
	public Sprite blackGrid;
	public Sprite redGrid;
	public Text crystalQualityText;
	public Text crystalQualityStateText;
	public Text electronicsText;
	public Text generatorsText;
	public Text generatorsStateText;
	public bool crystalQualityState;
	public bool electronicsState;
	public bool generatorsState;

	private void Start()
	{
		this.SetCrystalQuality(false);
		this.SetElectronics(true);
		this.SetGenerators(false);
	}

	public void SetInvisible(bool _isInvisible)
	{
		// Only alpha changes; raycasts and interaction stay as they are.
		myCanvasGroup.alpha = (!_isInvisible) ? 1 : 0;
	}

	public void SetCrystalQuality(bool _isOkay)
	{
		// A failing condition shows the red grid sprite, a passing one the black grid.
		this.crystalQualityImage.sprite = ((!_isOkay) ? this.redGrid : this.blackGrid);
		this.crystalQualityStateText.text = ((!_isOkay) ? "Dialog:M3Final:TeleportState_Low".T() : "Dialog:M3Final:TeleportState_High".T()).ToUpper();
		Text text = this.crystalQualityText;
		// One colour is applied to both the label and its state text.
		Color color = ((!_isOkay) ? Singleton<ColorSystem>.GetInstance().GetColor("red") : Color.white);
		this.crystalQualityStateText.color = color;
		text.color = color;
		this.crystalQualityState = _isOkay;
	}

	public void SetElectronics(bool _isOkay)
	{
		this.electronicsImage.sprite = ((!_isOkay) ? this.redGrid : this.blackGrid);
		// Electronics has no state text, so only the sprite and label colour change.
		this.electronicsText.color = ((!_isOkay) ? Singleton<ColorSystem>.GetInstance().GetColor("red") : Color.white);
		this.electronicsState = _isOkay;
	}

	public void SetGenerators(bool _isOkay)
	{
		this.generatorsImage.sprite = ((!_isOkay) ? this.redGrid : this.blackGrid);
		// Generator state text reads calibrated or uncalibrated, in upper case.
		this.generatorsStateText.text = ((!_isOkay) ? "Dialog:M3Final:TeleportState_Uncalibrated".T() : "Dialog:M3Final:TeleportState_Calibrated".T()).ToUpper();
		Text text = this.generatorsText;
		Color color = ((!_isOkay) ? Singleton<ColorSystem>.GetInstance().GetColor("red") : Color.white);
		this.generatorsStateText.color = color;
		text.color = color;
		this.generatorsState = _isOkay;
	}

	public int GetTeleportState()
	{
		// Each satisfied condition adds one, so electronics alone gives 1.
		int num = 0;
		if (this.crystalQualityState)
		{
			num++;
		}
		if (this.electronicsState)
		{
			num++;
		}
		if (this.generatorsState)
		{
			num++;
		}
		return num;
	}
}
