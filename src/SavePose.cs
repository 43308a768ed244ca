/*
 * Serializable pose entry that pairs a name with a rotation. The rotation uses a struct of plain
 * float fields that converts implicitly to and from Unity's Quaternion, so poses can go through
 * serializers.
 */
using UnityEngine;

[System.Serializable]
public class SavePose
{
	public string name;
	public SerializableQuaternion rotation = new SerializableQuaternion();
}

[System.Serializable]
public struct SerializableQuaternion
{
	public float x;
	public float y;
	public float z;
	public float w;
	
	public SerializableQuaternion(float rX, float rY, float rZ, float rW)
	{
		x = rX;
		y = rY;
		z = rZ;
		w = rW;
	}
	
	public override string ToString()
	{
		return string.Format("[{0}, {1}, {2}, {3}]", x, y, z, w);
	}
	
	/// <summary>
	/// Both conversions copy x, y, z and w component for component, with no normalizing.
	/// </summary>
	public static implicit operator Quaternion(SerializableQuaternion rValue)
	{
		return new Quaternion(rValue.x, rValue.y, rValue.z, rValue.w);
	}
	
	public static implicit operator SerializableQuaternion(Quaternion rValue)
	{
		return new SerializableQuaternion(rValue.x, rValue.y, rValue.z, rValue.w);
	}
}
