/*
 * Holds a 3x3x3 FFD lattice and records where each of its points starts, so later moves can be
 * undone. MoveFFD turns an index into a group of lattice coordinates and pushes each one by the
 * given offset. ResetToOrg puts each point back from the list that Start fills through SaveOrg.
 */
using System.Collections.Generic;
using UnityEngine;
using MegaFiers;
public class Dirt4 : MonoBehaviour
{
    public Transform[] pts;
    public MegaFFD3x3x3 ffd;
    List<Vector3> orgposes;
    // Start is called before the first frame update
    void Start()
    {
        SaveOrg();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 根据输入点构成的面来位移
    /// </summary>
    /// <param name="pindex"></param>
    /// <param name="localmove"></param>
    public void MoveFFD(int pindex, Vector3 localmove)
    {
        // The offset is added to each selected point, so repeated calls keep pushing the same
        // group further.
        var neighbours = GetFFDsByPtindex(pindex);
        for (int i = 0; i < neighbours.Count; i++)
        {
            var item = neighbours[i];
            ffd.MovePoint((int)item.x, (int)item.y, (int)item.z, localmove);
        }
    }
    List<Vector3> GetFFDsByPtindex(int index)
    {

        List<Vector3> neighbours = new List<Vector3>();
        // Below zero, this yields a line of three points at x 1 and y 0. From zero up, it yields
        // the full 3x3 layer at y equal to the index, with x and z each running 0..2.
        if (index < 0)    //  起始
        {
            neighbours.Add(new Vector3(1, 0, 0));
            neighbours.Add(new Vector3(1, 0, 1));
            neighbours.Add(new Vector3(1, 0, 2));
        }
        else
        {
            for (int i = 0; i < 3; i++)         //  X
            {
                for (int j = 0; j < 3; j++)        //   Z
                {
                    neighbours.Add(new Vector3(i, index, j));
                }
            }
        }
        return neighbours;
    }
    public void SaveOrg()
    {
        orgposes = new List<Vector3>();
        for (int i = 0; i < ffd.NumPoints(); i++)
        {
            orgposes.Add(ffd.GetPointWorld(i));
        }
    }
    public void ResetToOrg()
    {
        // Covers only as many points as SaveOrg recorded, in the same order they were read.
        for (int i = 0; i < orgposes.Count; i++)
        {
            ffd.SetPointWorld(i, orgposes[i]);
        }
    }
}
