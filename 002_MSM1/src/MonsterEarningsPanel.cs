/*
 * Shows a monster's coin and ethereal earnings, per minute and as a maximum, for a level and
 * happiness picked with sliders. Every slider change recomputes all four figures through the game
 * context and marks slider use in MetricsManager. Init must run before any slider event, because
 * UpdateValues needs the context.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using metrics;

public class MonsterEarningsPanel : MenuPanel
{
	public CanvasGroup coinCanvasGroup;
	public Text coinPerMinuteValue;
	public Text coinMaxValue;

	public CanvasGroup etherealCanvasGroup;
	public Text etherealPerMinuteValue;
	public Text etherealMaxValue;

	public AnimationCurve fadeCurve;

	public Text levelValue;
	public Text happinessValue;
	public Image happinessHandle;
	public Sprite[] happinessSprites;

	int monsterId;
	/// <summary>
	/// Level 1 and happiness 0 are used until the sliders move.
	/// </summary>
	int level = 1;
	int happiness;
	IGameContext context;


	public void Init(MonsterData data, IGameContext context)
	{
		this.monsterId = data.id;
		this.context = context;
		UpdateValues();

        int maxCoins = context.CalculateMaxCoins(monsterId, level, happiness);
        int maxEth = context.CalculateMaxEthereal(monsterId, level, happiness);
        // With no coin maximum, the coin group is hidden and the ethereal group shown. The
        // ethereal group's grandparent is enabled only when there is an ethereal maximum.
        if (maxCoins == 0)
        {
            coinCanvasGroup.alpha = 0;
            etherealCanvasGroup.alpha = 1;
        }
        if (maxEth > 0)
        {
            etherealCanvasGroup.transform.parent.parent.gameObject.SetActive(true);
        }
	}

	IEnumerator Fade()
	{
		// Loops endlessly: 4 seconds on coins, coins fade out and then ethereal fades in over 0.5
		// seconds each, 4 seconds on ethereal, then the reverse.
		while (true)
		{
			float waitTime = 4;
			float transitionTime = 0.5f;
	
			yield return new WaitForSeconds(waitTime);
			for (float t = 0; t < transitionTime; t+= Time.deltaTime)
			{
				coinCanvasGroup.alpha = 1-fadeCurve.Evaluate(t/transitionTime);
				yield return null;
			}
			for (float t = 0; t < transitionTime; t+= Time.deltaTime)
			{
				etherealCanvasGroup.alpha = fadeCurve.Evaluate(t/transitionTime);
				yield return null;
			}
			yield return new WaitForSeconds(waitTime);

			for (float t = 0; t < transitionTime; t+= Time.deltaTime)
			{
				etherealCanvasGroup.alpha = 1-fadeCurve.Evaluate(t/transitionTime);
				yield return null;
			}
			for (float t = 0; t < transitionTime; t+= Time.deltaTime)
			{
				coinCanvasGroup.alpha = fadeCurve.Evaluate(t/transitionTime);
				yield return null;
			}
		}
	}

	public void OnLevelChanged(float v)
	{
		// Truncates the slider float to a whole level.
		level = (int)v;
		UpdateValues();
        if (!MetricsManager.HasUsedLevelSlider)
        {
            MetricsManager.HasUsedLevelSlider = true;
        }
	}

	public void OnHappinessChanged(float v)
	{
        // Scales the slider value by 25, so 3 gives happiness 75. The sprite index is the value
        // clamped to the array, so 3 with five sprites uses the fourth sprite.
        happiness = (int)(v * 25);
		happinessHandle.sprite = happinessSprites[(int)Mathf.Clamp(v,0, happinessSprites.Length-1)];
        UpdateValues();

        if (!MetricsManager.HasUsedHappySlider)
        {
            MetricsManager.HasUsedHappySlider = true;
        }
    }

	void UpdateValues()
	{
        int coins = context.CalculateCoinYield(monsterId, level, happiness);
        int maxCoins = context.CalculateMaxCoins(monsterId, level, happiness);
        int eth = context.CalculateEtherealYield(monsterId, level, happiness);
        int maxEth = context.CalculateMaxEthereal(monsterId, level, happiness);
        coinPerMinuteValue.text = coins.ToString();
		coinMaxValue.text = maxCoins.ToString();
		etherealPerMinuteValue.text = eth.ToString();
		etherealMaxValue.text = maxEth.ToString();

		levelValue.text = level.ToString();
		happinessValue.text = happiness.ToString();
	}
}
