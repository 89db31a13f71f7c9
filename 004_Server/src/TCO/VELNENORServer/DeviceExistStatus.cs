namespace CydaNia.VELNENORServer.Internal
{
	/// <summary>
	/// Whether the policy server still knows this device (VELNENORServer.CheckDeviceExist).
	/// </summary>
	public enum DeviceExistStatus
	{
		VELNENOR_SERVER_DEVICE_EXIST,
		VELNENOR_SERVER_DEVICE_NOT_EXIST,
		VELNENOR_SERVER_ERROR
	}
}
