/*
 * Callback with no arguments and no result, used for finish, start and update hooks.
 */
public delegate void NoArgumentDelegate();
