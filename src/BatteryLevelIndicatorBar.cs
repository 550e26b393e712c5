/*
 * Shows a battery level on a UIProgressBar. Awake destroys the component's GameObject. Start
 * empties the bar and starts a coroutine that refreshes it every 60 seconds. Each refresh sets the
 * level to 1, colours the bar and fires the critical-level event at most once, only when a
 * listener exists and the level is at or below 0.15.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(UIProgressBar))]
public class BatteryLevelIndicatorBar : MonoBehaviour 
{
	public Action<float> batteryIsOnCriticLevelEvent;

	private float _batteryLevelValue = 1;
	private float _batteryLevelUpdateIntervalSeconds = 60;
	private UIProgressBar _bar;
	private float _criticalBatteryLevel = 0.15f;
	/// <summary>
	/// Once it is set true, nothing shown here resets it, so the event fires at most once for each
	/// component.
	/// </summary>
	private bool _criticalBatteryLevelEventFired;

	public float Level
	{
		get { return _batteryLevelValue; }
	}

	void Awake() {
		GameObject.Destroy(gameObject);
	}

	void Start () 
	{
		_bar = GetComponent<UIProgressBar>();
		_bar.value = 0;

		StartCoroutine("UpdateBatteryLevelCoroutine");
	}

	void OnDestroy()
	{
		if(batteryIsOnCriticLevelEvent != null)
		{
			batteryIsOnCriticLevelEvent = null;
		}
		StopCoroutine("UpdateBatteryLevelCoroutine");
	}

	public void UpdateBatteryLevel()
	{
		GatherAndUpdateBatteryInfo();
	}

	private IEnumerator UpdateBatteryLevelCoroutine()
	{
		while(true)
		{
			GatherAndUpdateBatteryInfo();
			// WaitForSeconds counts scaled game time.
			yield return new WaitForSeconds(_batteryLevelUpdateIntervalSeconds);
		}
	}

	private void GatherAndUpdateBatteryInfo()
	{
		_batteryLevelValue = 1;
		_bar.value = _batteryLevelValue;
		_bar.foregroundWidget.color = GetBatteryLevelColor(_batteryLevelValue);
		if(!_criticalBatteryLevelEventFired && _batteryLevelValue <= _criticalBatteryLevel && batteryIsOnCriticLevelEvent != null)
		{
			batteryIsOnCriticLevelEvent(_batteryLevelValue);
			_criticalBatteryLevelEventFired = true;
		}
	}

	private Color GetBatteryLevelColor(float level)
	{
		Color c = Color.white;
		// Above 0.66 is green, above 0.33 is yellow, and anything else is red, so 0.5 is yellow
		// and exactly 0.33 is red.
		if(level > 0.66f)
		{
			c = Color.green;
		}
		else
		if(level > 0.33f)
		{
			c = Color.yellow;
		}
		else
		{
			c = Color.red;
		}

		return c;
	}
}
