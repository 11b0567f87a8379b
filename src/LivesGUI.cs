/*
 * Shows up to three life icons, gathered into an array at start so SetLife can show the first
 * count icons and hide the rest.
 */
using UnityEngine;

public class LivesGUI : MonoBehaviour
{
    public GameObject m_Life_1;
    public GameObject m_Life_2;
    public GameObject m_Life_3;
    private GameObject[] m_aLives;

    // Use this for initialization
    void Start()
    {
        m_aLives = new GameObject[] { m_Life_1, m_Life_2, m_Life_3 };
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetLife(int count)
    {
        // Counts outside 0 to 3 are ignored; SetLife(2) hides icon three and shows icons one and
        // two.
        if (count < 0 || count > m_aLives.Length) return;

        for (int i = count; i < m_aLives.Length; ++i)
        {
            m_aLives[i].active = false;
        }

        for (int i = count - 1; i >= 0; --i)
        {
            m_aLives[i].active = true;
        }
    }

    public void ResetLives()
    {
        m_Life_1.active = true;
        m_Life_2.active = true;
        m_Life_3.active = true;
    }
}
