namespace FENLEDEX.Persister.ObjOperate
{
	/// <summary>
	/// 比较符
	/// </summary>
	public enum QuaOpt
	{
		/// <summary>
		/// Exists and In only have an effect when Dest is an ObjectQuery.
		/// </summary>
		Exists,
		Like,
		In,
		LessThan,
		LessEqual,
		GreaterThan,
		GreaterEqual,
		Equal,
		NotEqual,
		IsNull,
		NotNull
	}

	/// <summary>
	/// 条件之间的逻辑运算
	/// </summary>
	public enum UintType
	{
		And,
		Or
	}
}
