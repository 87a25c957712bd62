/*
 * Power-up kinds a pickup can grant; None marks that no power-up is held.
 */
namespace PlayableStreetcleaner
{
    public enum PowerUpType
    {
        None =0,
        Sentry=1,
        Divine = 2,
        Tank = 3
        
    }
}
