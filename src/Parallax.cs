/*
 * Scrolls a row of child sprites as a looping background or, with staticScroll set, pins the whole
 * object to the camera's x and y. In scrolling mode Start lays the children out one cameraWidth
 * apart. Each LateUpdate shifts them by the camera's movement, then moves the child at one end of
 * the row to the other end so the row keeps covering the view.
 */
using UnityEngine;


public class Parallax : MonoBehaviour
{

    public bool staticScroll;
    public float scrollSpeed;

    private int lastChild;
    private int firstChild;
    private float lastCameraX;
    private float cameraWidth;
    private Transform[] child;
    private Transform mainCamera;

    void Start()
    {
        mainCamera = Camera.main.transform;

        if (staticScroll)
        {
            return;
        }

        lastCameraX = mainCamera.position.x;
        // orthographicSize is half the view height, so this is twice the view height; with a size
        // of 5 the children are spaced 20 units apart.
        cameraWidth = Camera.main.orthographicSize * 2f * 2f;

        child = new Transform[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            child[i] = transform.GetChild(i);
            child[i].position = new Vector3(i * cameraWidth, child[i].position.y, child[i].position.z);
        }

        firstChild = 0;
        lastChild = child.Length - 1;
    }

    void LateUpdate()
    {
        if (!staticScroll)
        {

            Scroll();

            // firstChild and lastChild index a ring over child. With three children at 0, 20 and
            // 40, a camera past 20 moves child 0 to 60, and child 0 becomes lastChild.
            if (mainCamera.position.x > child[lastChild].position.x - cameraWidth)
            {
                PositiveScroll();
            }

            if (mainCamera.position.x < child[firstChild].position.x + cameraWidth)
            {
                NegativeScroll();
            }

        }
        else
        {
            transform.position = new Vector3(mainCamera.position.x, mainCamera.position.y, transform.position.z);
        }
    }

    void Scroll()
    {
        float deltaX = mainCamera.position.x - lastCameraX;

        for (int i = 0; i < child.Length; i++)
        {
            child[i].transform.position += Vector3.right * (deltaX * scrollSpeed * Time.deltaTime);
        }

        lastCameraX = mainCamera.position.x;
    }

    void PositiveScroll()
    {
        child[firstChild].position = new Vector3(child[lastChild].position.x + cameraWidth, child[firstChild].position.y, child[firstChild].position.z);

        lastChild = firstChild;
        firstChild++;

        if (firstChild == child.Length)
        {
            firstChild = 0;
        }
    }

    void NegativeScroll()
    {
        child[lastChild].position = new Vector3(child[firstChild].position.x - cameraWidth, child[lastChild].position.y, child[lastChild].position.z);

        firstChild = lastChild;
        lastChild--;

        if (lastChild < 0)
        {
            lastChild = child.Length - 1;
        }
    }
}
