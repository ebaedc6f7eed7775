using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HintDragHandler : MonoBehaviour, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private Scrollbar transitionView;

    public void OnDrag(PointerEventData eventData)
	{
		
	}

    public void OnEndDrag(PointerEventData eventData)
    {
        // Dragging only moves the scrollbar; on release the view animates over 0.5 seconds to the
        // current hint page. The slide runs on the panel, so a page button pressed meanwhile stops it.
        HintPanel.instance.StartCoroutine(HintPanel.instance.MoveView(transitionView.value, HintPanel.instance.currentHintPage, 0.5f));
    }
}
