/*
 * Plays a dirt animation when the drag phase starts; viedo reads ani_time to decide how long to
 * wait before the out phase.
 */
using UnityEngine;

public class viedo_dirt : MonoBehaviour
{
    public Animator ani_tar;
    public string ani_name;
    public float ani_time;

    void Start()
    {

    }

    void Update()
    {
    }

    public void EnterMove()
    {

    }
    public void EnterDrog()
    {
        if (ani_tar != null)
        {
            // Restarts the named state from time 0 on layer 0.
            ani_tar.Play(ani_name, 0, 0.0f);
        }
    }
    public void EnterOut()
    {

    }
}
