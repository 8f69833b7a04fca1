/// <summary>
/// Boolean-returning delegates for zero to five typed arguments, so callers can pass predicates of
/// any of these shapes.
/// </summary>
public delegate bool BooleanCallback();

public delegate bool BooleanCallback<T>(T arg1);

public delegate bool BooleanCallback<T, U>(T arg1, U arg2);

public delegate bool BooleanCallback<T, U, V>(T arg1, U arg2, V arg3);

public delegate bool BooleanCallback<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);

public delegate bool BooleanCallback<T, U, V, W, X>(T arg1, U arg2, V arg3, W arg4, X arg5);
