/*
 * Lists five categories used to classify suggested resources.
 */
namespace com.SIMDispatcher.Client.Wpf.Models
{
    public enum SuggestedRessourceCategory
    {
        FirstResponder,
        AmbulanceRegular,
        AmbulanceUrgent,
        Doctor,
        Firetruck
    }
}
