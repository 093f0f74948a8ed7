// Stand-in for the Callback delegates of the Messenger script (the game's event bus), written from this game's callers.
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
