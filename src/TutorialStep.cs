/*
 * Starts a trigger-zone dialog when a collider on the "cthulhu" layer enters within 3 units of the
 * zone's centre. If this id has not been seen yet, the full dialog plays, with a different sound
 * for end steps. If it has been seen, the texts are only stored for replay and the replay button
 * is shown.
 */
using UnityEngine;

public class TutorialStep : MonoBehaviour
{
	private void Start()
	{
		this.collider = base.transform.GetComponent<BoxCollider>();
		this.collider.isTrigger = true;
		this.tutorial = LevelData.level.tutorial;
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("cthulhu"))
		{
			if (Vector3.Distance(col.transform.position, base.transform.position) > 3f)
			{
				return;
			}
			if (!GameData.instance.GetTutorialStateByLevelAndPosition(LevelData.levelID, this.id))
			{
				if (!this.isEnd)
				{
					this.tutorial.ShowMultiTextTutorial(this.texts, this.id, null);
				}
				else
				{
					this.tutorial.ShowMultiTextTutorial(this.texts, this.id, "sfx_nyarlathotep_INSUFFICIENT_CHAOS");
				}
				this.collider.enabled = false;
				// Switches the trigger off for 10 seconds, so staying inside the zone does not
				// restart the dialog.
				new HoldOn(10f, new HoldOnInstance.FunctionToExecute(this.ActivateCollider));
			}
			else if (!LevelData.game_pause)
			{
				// Lets ShowLastTutorial replay this step's texts.
				this.tutorial.textArray = this.texts;
				LevelData.gui.ShowNyan();
			}
		}
	}

	private void ActivateCollider()
	{
		if (this.collider != null)
		{
			this.collider.enabled = true;
		}
	}

	public Tutorial tutorial;

	public string[] texts;

	public int id;

	public bool isEnd;

	private BoxCollider collider;
}
