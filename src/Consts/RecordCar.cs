/*
 * Holds one car's recorded run as per-frame position and Euler-angle lists, which SetData fills by
 * frame index; writing past the end pads the skipped frames by linear interpolation from the last
 * stored sample.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Consts

{
    public class RecordCar
    {
        public int length;
        public int carIndex = -1;
        public int gameClearFrame = -1;
        public int gameOverFrame = -1;
        public List<Vector3> listPosition = new List<Vector3>();
        public List<Vector3> listEulerAngles = new List<Vector3>();

        public RecordCar()
        {
        }

        /// <summary>
        /// Wraps the single sample in one-element lists, so it follows the same overwrite and
        /// gap-fill rules at the given frame.
        /// </summary>
        public void SetData(Vector3 pPosition, Vector3 pEularAngle, int frame = 0)
        {
            List<Vector3> pListPosition = new List<Vector3> { pPosition };
            List<Vector3> pListEulerAngle = new List<Vector3> { pEularAngle };

            SetData(pListPosition, pListEulerAngle, frame);
        }

        /// <summary>
        /// Sample i lands at frame + i. Positions and angles are processed independently, so input
        /// lists of unequal length leave the two histories at different lengths.
        /// </summary>
        public void SetData(List<Vector3> pListPosition, List<Vector3> pListEulerAngle, int frame = 0)
        {
            for (int i = 0; i < pListPosition.Count; i++)
            {
                int nIndex = frame + i;
                if (nIndex < listPosition.Count)
                {
                    listPosition[nIndex] = pListPosition[i];
                }
                else
                {
                    // The interpolation anchor is the last stored frame, or -1 when the list is
                    // empty; in that case the gap is padded with copies of the new sample.
                    int nStartIndex = listPosition.Count - 1;

                    while (nIndex > listPosition.Count)
                    {
                        if (nStartIndex == -1)
                        {
                            listPosition.Add(pListPosition[i]);
                        }
                        else
                        {
                            // Example: with 2 stored frames, writing frame 4 uses anchor 1 and
                            // adds frames 2 and 3 at t = 1/3 and 2/3; the loop stops when Count
                            // reaches 4.
                            listPosition.Add(Vector3.Lerp(listPosition[nStartIndex], pListPosition[i], (float)(listPosition.Count - nStartIndex) / (float)(nIndex - nStartIndex)));
                        }
                    }

                    listPosition.Add(pListPosition[i]);
                }
            }

            for (int i = 0; i < pListEulerAngle.Count; i++)
            {
                int nIndex = frame + i;
                if (nIndex < listEulerAngles.Count)
                {
                    listEulerAngles[nIndex] = pListEulerAngle[i];
                }
                else
                {
                    int nStartIndex = listEulerAngles.Count - 1;

                    while (nIndex > listEulerAngles.Count)
                    {
                        if (nStartIndex == -1)
                        {
                            listEulerAngles.Add(pListEulerAngle[i]);
                        }
                        else
                        {
                            // Angles blend component by component, so a gap from 350 to 10 passes
                            // through 180 rather than wrapping across 0.
                            listEulerAngles.Add(Vector3.Lerp(listEulerAngles[nStartIndex], pListEulerAngle[i], (float)(listEulerAngles.Count - nStartIndex) / (float)(nIndex - nStartIndex)));
                        }
                    }

                    listEulerAngles.Add(pListEulerAngle[i]);
                }
            }
        }
    }
}
