/*
 * Voxel data: six face directions, byte coordinates with a palette index, and a 3D face-color
 * grid.
 */
using UnityEngine;

public enum MVFaceDir {
    XPos,
    XNeg,
    YPos,
    YNeg,
    ZPos,
    ZNeg
};
[System.Serializable]
public struct MVVoxel{
	public byte x;
	public byte y;
	public byte z;
	public byte colorIndex;
}
[System.Serializable]
public struct MVFaceCollection{
    public byte[,,] colorIndices;
}
