/*
 * Keeps a counter on a TextMesh that goes up when the player reaches the entry box and down when
 * they then reach the exit box. Each change gives a beep and a short light blink. The starting
 * count is read from the mesh text itself. m_PlayerEntry makes entry and exit alternate, so one
 * pass changes the count only once.
 */
using System.Collections;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PeopleCounter : MonoBehaviour
{
    private TextMesh m_Text;
    private int m_Count;
    public BoxCollider m_EntryCollider;
    public BoxCollider m_ExitCollider;
    public Light m_Light;
    public float m_Intensity = 7;
    public float m_WaitTime = 0.1f;

    private bool m_PlayerEntry = false;
    private Sound m_Sound;

    private Transform m_PlayerTransform
    {
        get
        {
            // Returns null while no player object exists, which makes FixedUpdate return at once.
            if (GUICanvasSoul.Instance.PlayerObject != null)
            {
                return GUICanvasSoul.Instance.PlayerObject.transform;
            }
            return null;
        }
    }

    private void Start()
    {
        m_Sound = gameObject.AddComponent<Sound>();

        m_Light.enabled = false;
        m_Text = GetComponent<TextMesh>();
        var t = m_Text.text;
        t = t.Replace(" ", string.Empty);
        // Spaces are stripped before parsing, so a text such as "1 2 3" starts the count at 123.
        // Text that is not numeric makes Convert throw.
        m_Count = Convert.ToInt32(t);
    }

    private void FixedUpdate()
    {
        if (!m_PlayerTransform)
        {
            return;
        }

        // Bounds is the collider's axis-aligned box, so the test uses that box, not the collider's
        // exact shape, and only the player's position point is checked.
        Bounds m = m_EntryCollider.bounds;
        if (m.Contains(m_PlayerTransform.position) && m_PlayerEntry == false)
        {
            // On enter
            m_Count++;
            var t = m_Count.ToString();
            t = Insert(t);
            m_Text.text = t;

            m_PlayerEntry = true;
            m_Sound.Play("minibeep", 10, true);

            StartCoroutine(Blink());
        }

        m = m_ExitCollider.bounds;

        if (m.Contains(m_PlayerTransform.position) && m_PlayerEntry == true)
        {
            // On exit
            m_Count--;
            var t = m_Count.ToString();
            t = Insert(t);
            m_Text.text = t;

            m_PlayerEntry = false;
            m_Sound.Play("minibeep", 10, true);

            StartCoroutine(Blink());
        }
    }

    private string Insert(string p_String)
    {
        var _add = " ";
        p_String.Insert(1, _add);
        p_String.Insert(2, _add);
        return p_String;
    }

    private IEnumerator Blink()
    {
        m_Light.enabled = true;
        yield return new WaitForSeconds(m_WaitTime);
        // Overlapping blinks each switch the light off at their own end.
        m_Light.enabled = false;
    }
}
