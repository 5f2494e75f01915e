using UnityEngine;

/**
 * Callback type without parameter.
 */
public delegate void Callback();

/**
 * Callback type with one parameter.
 */
public delegate void Callback<T>(T arg1);

/**
 * Callback type with two parameters.
 */
public delegate void Callback<T, U>(T arg1, U arg2);

/**
 * Callback type with three parameters.
 */
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
