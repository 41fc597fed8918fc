namespace ExtendedPrimitives {

	/// <summary>
	/// When a primitive rebuilds its mesh: only when Apply is called, or every LateUpdate.
	/// </summary>
	public enum UpdateModeEnum {
		Manually,
		LateUpdate
	}
}
