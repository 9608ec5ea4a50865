// Stand-in for the vehicle physics asset (namespace EVP): no physics. The bus drives only while its
// VehicleController is enabled; the start program moves it.
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
	}

	public class VehicleManager : MonoBehaviour
	{
		public VehicleController[] vehicles;
	}

	public class VehicleCameraController : MonoBehaviour
	{
		public enum Mode { SmoothFollow, AttachTo }
		public Mode mode;
	}
}
