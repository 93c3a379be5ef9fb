/*
 * Starts both progress bars at 50 and moves them together.
 */
using UnityEngine;

public class Demo : MonoBehaviour
{
    public ProgressBar Pb;
    public ProgressBarCircle PbC;

    void Start()
    {
        Pb.BarValue = 50;
        PbC.BarValue = 50;
    }

    /// <summary>
    /// Runs once per physics step, so the rate of 1 per step while a keypad key is held follows the
    /// fixed timestep, not the frame rate.
    /// </summary>
    void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.KeypadPlus))
        {
            Pb.BarValue += 1;
            PbC.BarValue += 1;
        }
        if (Input.GetKey(KeyCode.KeypadMinus))
        {
            Pb.BarValue -= 1;
            PbC.BarValue -= 1;
        }
    }
}
