// Stands in for the CameraFilterPack image filters: camera components keeping their settings; nothing is rendered.
using UnityEngine;

public class CameraFilterPack_Blur_Radial_Fast : MonoBehaviour
{
	public float Intensity = 0.125f;
	public static float ChangeValue;
}

public class CameraFilterPack_Color_GrayScale : MonoBehaviour
{
}

public class CameraFilterPack_Color_Invert : MonoBehaviour
{
}
