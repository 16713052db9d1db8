/*
 * Passes a click on the arrow to the Tutorial on its parent. The parent is found on mouse down, so
 * the release handler depends on a press having come first.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
	private void Awake()
	{
		this.animator = base.transform.GetComponent<Animator>();
	}

	private void OnMouseDown()
	{
		this.animator.SetBool("click", true);
		this.father = base.transform.parent.GetComponent<Tutorial>();
	}

	private void OnMouseUpAsButton()
	{
		Audio.GetInstance().audioManager.Play("sfx_items_bounce_on_ground_ALSO_skip_and_close");
		this.animator.SetBool("click", false);
		this.father.ArrowClick();
	}

	private void OnClickEnd()
	{
	}

	private Animator animator;

	private Tutorial father;
}
