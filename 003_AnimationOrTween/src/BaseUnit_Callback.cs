/// <summary>
/// Delegates returning a BaseUnit, taking zero to three typed arguments.
/// </summary>
public delegate BaseUnit BaseUnitCallback();
public delegate BaseUnit BaseUnitCallback<T>(T arg1);
public delegate BaseUnit BaseUnitCallback<T, U>(T arg1, U arg2);
public delegate BaseUnit BaseUnitCallback<T, U, V>(T arg1, U arg2, V arg3);
