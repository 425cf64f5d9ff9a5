/*
 * Snaps a horizontally dragged strip to the nearest panel position when the pointer is released.
 * Update catches the release and has CompletionScrollPosition work out a short slide. FixedUpdate
 * then moves the strip a fixed step each physics tick while the counter is positive. At zero it
 * places the strip exactly at m_CenterPosition * m_AbsoluteX, and it keeps pinning it there until
 * the next press sets the counter to -1.
 */
using UnityEngine;

public class UnitDeckPositionController : MonoBehaviour
{
    /// <summary>
    /// Used as the distance between snap points.
    /// </summary>
    public float m_CenterPosition;
    private int m_CompletionCount;
    private int m_AbsoluteX;
    private float m_MoveX;
    private bool m_IsSetNumber;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_CompletionCount = -1;
        }
        // After setNumber, releases are ignored until FixedUpdate has placed the strip and cleared
        // m_IsSetNumber.
        if (Input.GetMouseButtonUp(0) && !m_IsSetNumber)
        {
            CompletionScrollPosition();
        }
    }

    void FixedUpdate()
    {
        UpdateScrollPosition();
    }

    // Update Scroll position.
    private void UpdateScrollPosition()
    {
        if (m_CompletionCount > 0)
        {
            transform.Translate(new Vector3(m_MoveX, 0, 0));
            m_CompletionCount--;
        }
        else if (m_CompletionCount == 0)
        {
            Vector3 now = transform.localPosition;
            transform.localPosition = new Vector3(m_CenterPosition * m_AbsoluteX, now.y, 0);
            m_IsSetNumber = false;
        }
    }

    // Complete Scroll position.
    private void CompletionScrollPosition()
    {
        // Number of ticks that fill about 0.1 s, e.g. about 5 ticks at 0.02 s per tick.
        m_CompletionCount = (int)(0.1f / Time.fixedDeltaTime);
        float x = transform.localPosition.x;
        m_AbsoluteX = Mathf.RoundToInt(x / m_CenterPosition); // number of panels.
        // Fractional offset from the nearest panel. With a spacing of 600 and x = -450, the index
        // rounds to -1, current is 0.25, the target moves on to index 0, and nextX is 450. An
        // offset of exactly 0.2 leaves nextX at 0.
        float current = (x - m_CenterPosition * m_AbsoluteX) / m_CenterPosition;
        float nextX = 0;
        if (current < 0.2f)
        {
            nextX = - m_CenterPosition * current;
        }
        else if (current > 0.2f)
        {
            nextX = m_CenterPosition * (1f - current);
            m_AbsoluteX++;
        }
        // The distance is split over the ticks and divided by 568 before being passed to
        // Translate. Whatever remains is corrected by the exact placement once the count reaches
        // zero.
        m_MoveX = nextX / m_CompletionCount / 568f;
    }

    /// <summary>
    /// A count of 0 makes the next FixedUpdate place the strip directly at the given index, with no
    /// slide.
    /// </summary>
    public void setNumber(int number)
    {
        m_AbsoluteX = number;
        m_CompletionCount = 0;
        m_IsSetNumber = true;
    }

    public int getNumber()
    {
        return m_AbsoluteX;
    }
}
