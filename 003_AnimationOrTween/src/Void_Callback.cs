/// <summary>
/// Callback without arguments.
/// </summary>

public delegate void Callback();

/// <summary>
/// Callback with one argument.
/// </summary>

public delegate void Callback<T>(T arg1);

/// <summary>
/// Callback with two arguments.
/// </summary>

public delegate void Callback<T, U>(T arg1, U arg2);

/// <summary>
/// Callback with three arguments.
/// </summary>

public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
/// <summary>
/// The first and third arguments are passed by ref, so the callee can overwrite the caller's
/// variables. A lambda assigned here must declare them as ref.
/// </summary>
public delegate void Callback<T, U, V, W>(ref T arg1, U arg2, ref V arg3, W arg4);
