/// <summary>
/// Amounts of ammo, fuel and steel in a response ("mat"). Same keys as Materials, whose members it
/// takes.
/// </summary>
public class Mat : Materials
{
}
