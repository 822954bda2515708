/*
 * A dash powerup type adding nothing beyond what Dash provides.
 */
#region

#endregion

public class SuperStart : Dash
{

}
