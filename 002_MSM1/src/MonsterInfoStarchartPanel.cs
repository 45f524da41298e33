/*
 * Shows the star chart name and month image for a monster, taken from the current context cast to
 * MSM2.GameContext. Nothing changes when no chart is found.
 */
using UnityEngine;
using DLC;
using UnityEngine.UI;
using UnityCommon;

public class MonsterInfoStarchartPanel : MenuPanel {

    public Image chart;
    public Text chartname;

    public void Init(MonsterData data){
        MSM2.GameContext msm2Context = (MSM2.GameContext)UIController.Instance.CurrentContext;
        if (msm2Context != null)
        {
            MSM2.GameContext.StarChartData starChart = msm2Context.GetStarChartForMonster(data.id);
            if (starChart != null)
            {
                chartname.text = msm2Context.GetLocalizedText(starChart.name);
                // Months count from 1, so month 1 uses starCharts[0].
                chart.sprite = UIController.Instance.starCharts[starChart.month - 1];
            }
        }
    }
}
