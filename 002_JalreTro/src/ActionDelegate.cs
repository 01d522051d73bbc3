/*
 * Callback with no arguments and no result, used for actions run when a placement, snap or button
 * press completes.
 */
public delegate void ActionDelegate();
