/*
 * A scorecard where each added score array becomes a grid row labelled with its game number. A
 * totals row below the grid adds up the per-player sums in its label text. Init must run first,
 * because it finds the child transforms and creates the list. After each row is added, the title
 * and totals rows are moved apart to frame the taller grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scorecard : MonoBehaviour 
{
	public GameObject ScorecardItemPrefab;

	UIGrid scorecardGrid;
	List<int[]> scoreList;

	Transform topItemOfGrid, bottomItemOfGrid;

	Transform _t;

	public void Init()
	{
		_t = transform;
		topItemOfGrid = _t.FindChild("ItemTitles");
		bottomItemOfGrid = _t.FindChild("TotalScores");
		scorecardGrid = _t.FindChild("Grid").GetComponent<UIGrid>();
		scoreList = new List<int[]>();
	}

	void RepositionGrid()
	{
		// With n rows, the title moves up and the totals move down by half a cell for each row
		// past the first. For example, a cellHeight of 40 with 3 rows gives shifts of 40, putting
		// the title at y 40 and the totals at y -190.
		float shiftDown = (scorecardGrid.cellHeight/2f) * (scoreList.Count-1);
		float shiftUp = -(scorecardGrid.cellHeight/2f) * (scoreList.Count-1);
		topItemOfGrid.localPosition = new Vector2(0, shiftDown);
		bottomItemOfGrid.localPosition = new Vector2(0, -150 + shiftUp);
	}

	public void AddScoreCardItem(int[] scores)
	{
		scoreList.Add(scores);

		GameObject scorecardItem = Constants.instantiate(ScorecardItemPrefab, Vector3.zero, scorecardGrid.gameObject);
		Transform _st = scorecardItem.transform;
		_st.FindChild("GameTitle").FindChild("label").GetComponent<UILabel>().text = "Game "+scoreList.Count;

		// Child names number players from 1, so score index i-1 fills PlayerNTitle. Each score
		// needs a matching child in both the new row and the totals row.
		for(int i=1; i<=scores.Length; i++)
		{
			_st.FindChild("Player"+i+"Title").FindChild("label").GetComponent<UILabel>().text = scores[i-1]+string.Empty;
			UILabel overallScoreLabel = bottomItemOfGrid.FindChild("Player"+i+"Title").FindChild("label").GetComponent<UILabel>();
			int overallScore;
			// A label that fails to parse counts as 0, so the first game's score becomes the
			// total.
			int.TryParse(overallScoreLabel.text, out overallScore);
			overallScoreLabel.text = string.Empty+(overallScore+scores[i-1]);
		}
		scorecardGrid.AddChild(_st);
		RepositionGrid();
	}

	public void toggleVisibility(bool isVisible)
	{
		gameObject.SetActive(isVisible);
	}

	public ScorecardData getScorecardData()
	{
		return new ScorecardData(scoreList);
	}
	
	public void loadScorecardData(ScorecardData sd)
	{
		for(int i=0; i<sd.scoreList.Count; i++)
		{
			AddScoreCardItem(sd.scoreList[i]);
		}
	}
}
