/// <summary>
/// String-returning callback.
/// </summary>

public delegate string StringCallback();

/// <summary>
/// The same string result, taking one, two or three typed arguments in order.
/// </summary>
public delegate string StringCallback<T>(T arg1);
public delegate string StringCallback<T, U>(T arg1, U arg2);
public delegate string StringCallback<T, U, V>(T arg1, U arg2, V arg3);
