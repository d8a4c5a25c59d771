/*
 * Passability power-up that adds nothing to the base timer, component toggle and sensor panel
 * update.
 */
namespace galveLix
{
    public class PowerUpPassability : PowerUp
    {

    }
}
