/*
 * Hand hint for drag-and-drop steps, reachable through the static Instance set in Awake.
 * Initialize records the children named Start and End under the given path. MoveHand tweens the
 * hand to End over the length of the animator's current state, and MoveHandBack cancels that tween
 * and snaps the hand to Start. Display toggles the component, animator and hand together, and
 * enabling or disabling plays ShowUp or Idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragNDropView : MonoBehaviour
{
    private const bool MayChangeItemSprite = false;

    [SerializeField]
	private GameObject itemContainer;

    public GameObject HandContainerGO;

    public Animator HandAnimator;

	private Transform start;
	private Transform end;

	private LTDescr moveTween;

    public static DragNDropView Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Initialize(Transform path, Sprite itemSprite)
    {
        changeItemSprite(itemSprite);

        Transform[] arrPoints = path.GetComponentsInChildren<Transform>(true);

        // If several children share a name, the last one found wins. A name that is absent leaves
        // the earlier reference in place.
        foreach (var point in arrPoints)
        {
            if (point.name == "Start")
            {
                start = point;
            }

            if (point.name == "End")
            {
                end = point;
            }
        }
    }

    private void changeItemSprite(Sprite itemSprite)
    {
    }

    public void Display(bool value)
    {
        this.enabled = value;
        HandAnimator.enabled = value;
        HandContainerGO.SetActive(value);
    }

    private void OnEnable()
    {
        HandAnimator.Play("ShowUp");
    }

    private void OnDisable()
    {
        HandAnimator.Play("Idle");
    }

    public void MoveHand()
    {
        // Needs Initialize to have set end first.
        moveTween = LeanTween.moveLocal(HandContainerGO, end.localPosition, HandAnimator.GetCurrentAnimatorStateInfo(0).length);
    }

    public void MoveHandBack()
    {
        // The null check allows MoveHandBack before any MoveHand.
        moveTween?.reset();
        HandContainerGO.transform.position = start.position;
    }
}
