/// <summary>
/// Signature for a console command handler: any number of string arguments in, one string result
/// out.
/// </summary>
public delegate string ConsoleCommandCallback(params string[] args);
