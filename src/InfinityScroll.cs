/*
 * Shows equipment attributes in a horizontally dragged carousel whose fixed child slots are
 * recycled so it wraps endlessly. Display maps each slot to an attribute index centred on the
 * chosen one. Update moves a slot from one end to the other whenever it passes limit, rotating the
 * slot, image and index lists together and asking for a preview of the centre item. It also scales
 * slots by their distance from centre. Dragging moves content directly, release snaps the nearest
 * slot to centre, and Navigation steps one spacing through the shared Scroll coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = System.Object;

public class InfinityScroll : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
    [SerializeField] private float itemSpacing = default;
    [SerializeField] private float scrollSpeed = default;
    [SerializeField] private float fishEyeRange = default;
    [SerializeField] private float fishEyeFactor = default;
    [SerializeField] private RectTransform content = default;

    private bool scroll = default;

    private float limit = default;

    private float offset = default;
    private float target = default;

    private int itemSelect = default;

    private Equipment equipment = default;

    private List<int> itemIndex = default;

    private List<Image> itemImage = default;
    private List<RectTransform> contentItem = default;

    private void OnEnable() {
        itemIndex = new List<int>();
        itemImage = new List<Image>();
        contentItem = new List<RectTransform>();

        for(var i = 0; i < content.childCount; i++) {
            itemImage.Add(content.GetChild(i).GetComponent<Image>());
            contentItem.Add(content.GetChild(i).GetComponent<RectTransform>());
        }

        // A slot wraps once its centre is one spacing beyond the outermost resting slot: 5
        // children at spacing 100 give limit 300.
        limit = ((contentItem.Count / 2) + 1) * itemSpacing;
    }

    public void Display(Equipment equipment, int index) {
        itemSelect = index;
        this.equipment = equipment;
        itemIndex.Clear();

        // Indices wrap by one pass over the attribute array: 5 slots, index 0 and 10 attributes
        // give the slots 8, 9, 0, 1, 2.
        for(var i = index - content.childCount / 2; i <= index + content.childCount / 2; i++) {
            if(i < 0) {
                itemIndex.Add(equipment.attribute.Length + i);
            } else if(i > equipment.attribute.Length - 1) {
                itemIndex.Add(i - equipment.attribute.Length);
            } else {
                itemIndex.Add(i);
            }
        }

        for(var i = 0; i < itemImage.Count; i++) {
            itemImage[i].sprite = equipment.attribute[itemIndex[i]].weaponGraphic;
        }
    }

    private void Update() {
        // A slot's offset from the viewport centre is content x plus slot x. Display must have set
        // equipment before any wrap happens.
        if(content.anchoredPosition.x + contentItem[contentItem.Count - 1].anchoredPosition.x >= limit) {
            contentItem[contentItem.Count - 1].anchoredPosition = new Vector2(contentItem[0].anchoredPosition.x  - itemSpacing, contentItem[contentItem.Count - 1].anchoredPosition.y);

            contentItem[contentItem.Count - 1].transform.SetAsFirstSibling();

            contentItem.Insert(0, contentItem[contentItem.Count - 1]);
            itemImage.Insert(0, itemImage[itemImage.Count - 1]);

            // Each list grew by one, so its last entry is now the duplicate of the slot just moved
            // to the front.
            contentItem.RemoveAt(contentItem.Count - 1);
            itemImage.RemoveAt(itemImage.Count - 1);

            itemSelect = itemSelect - 1 < 0 ? equipment.attribute.Length - 1 : itemSelect - 1;

            var idx = itemIndex[0] - 1 < 0 ? equipment.attribute.Length - 1 : itemIndex[0] - 1;

            itemIndex.Insert(0, idx);
            itemIndex.RemoveAt(itemIndex.Count - 1);

            itemImage[0].sprite = equipment.attribute[itemIndex[0]].weaponGraphic;
            // The middle entry of itemIndex is the centred item.
            Management.instance.WeaponPreview(itemIndex[itemIndex.Count / 2]);
            Audio.instance.Play("Equipment");
        }

        // Mirror of the case above: the first slot passing -limit moves behind the last, and the
        // indices advance by one, wrapping to 0 after the final attribute.
        if(content.anchoredPosition.x + contentItem[0].anchoredPosition.x <= -limit) {
            contentItem[0].anchoredPosition = new Vector2(contentItem[contentItem.Count - 1].anchoredPosition.x + itemSpacing, contentItem[0].anchoredPosition.y);

            contentItem[0].transform.SetAsLastSibling();

            contentItem.Insert(contentItem.Count, contentItem[0]);
            itemImage.Insert(itemImage.Count, itemImage[0]);

            contentItem.RemoveAt(0);
            itemImage.RemoveAt(0);

            itemSelect = itemSelect + 1 == equipment.attribute.Length ? 0 : itemSelect + 1;

            var idx = itemIndex[itemIndex.Count - 1] + 1 == equipment.attribute.Length ? 0 : itemIndex[itemIndex.Count - 1] + 1;

            itemIndex.Insert(itemIndex.Count, idx);
            itemIndex.RemoveAt(0);

            itemImage[itemImage.Count - 1].sprite = equipment.attribute[itemIndex[itemIndex.Count - 1]].weaponGraphic;
            Management.instance.WeaponPreview(itemIndex[itemIndex.Count / 2]);
            Audio.instance.Play("Equipment");
        }

        for(var i = 0; i < contentItem.Count; i++) {
            var distance = Mathf.Abs(content.anchoredPosition.x + contentItem[i].anchoredPosition.x);

            if(distance >= fishEyeRange) {
                contentItem[i].localScale = Vector3.one;
            } else {
                // Scale falls linearly from fishEyeFactor at centre to 1 at fishEyeRange: factor
                // 1.5, range 200 and distance 100 give 1.25.
                contentItem[i].localScale = Vector3.one * (1f + ((fishEyeFactor - 1f) * (1f - (distance / fishEyeRange))));
            }
        }
    }

    public void OnDrag(PointerEventData pointerEventData) {
        content.anchoredPosition = new Vector2(pointerEventData.position.x - offset, content.anchoredPosition.y);
    }

    public void OnPointerUp(PointerEventData pointerEventData) {
         Snap();
    }

    public void OnPointerDown(PointerEventData pointerEventData) {
        // Keeping the grab offset lets OnDrag move the content without jumping to the pointer.
        offset = pointerEventData.position.x - content.anchoredPosition.x;
    }

    public void Navigation(int direction) {
        if(scroll == true) {
            return;
        }

        // With direction 1 and spacing 100 the content moves 100 to the right, bringing the
        // left-hand neighbour to centre.
        target = content.anchoredPosition.x + (itemSpacing * direction);
        StartCoroutine(Scroll());
    }

    private IEnumerator Scroll() {
        scroll = true;

        var x = content.anchoredPosition.x;

        while(content.anchoredPosition.x != target) {
            // The step is scrollSpeed per frame, not per second. MoveTowards reaches target
            // exactly, which ends the loop.
            x = Mathf.MoveTowards(x, target, scrollSpeed);
            content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
            yield return null;
        }

        scroll = false;
        Audio.instance.Play("Equipment");
    }

    /// <summary>
    /// Ignored while a scroll runs; finds the slot with the smallest signed distance from centre and
    /// scrolls it to exactly zero.
    /// </summary>
    private void Snap() {
        if(scroll == true) {
            return;
        }

        var nearest = Mathf.Infinity;

        for(var i = 0; i < contentItem.Count; i++) {
            var offset = content.anchoredPosition.x + contentItem[i].anchoredPosition.x;

            if(Mathf.Abs(offset) < Mathf.Abs(nearest)) {
                nearest = offset;
            }
        }

        target = content.anchoredPosition.x - nearest;
        StartCoroutine(Scroll());
    }
}
