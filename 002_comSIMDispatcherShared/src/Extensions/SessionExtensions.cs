/*
 * GetFullName joins the category's display description and the session name with one space. Update
 * copies only the live fields (state, access, player counts, creation percent) onto an existing
 * session and leaves name and category untouched.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class SessionExtensions
{
    public static string GetFullName(this Session session)
    {
        return session.Category.GetDisplayDescription() + " " + session.Name;
    }

    public static void Update(this Session current, Session updateWith)
    {
        current.State = updateWith.State;
        current.Access = updateWith.Access;
        current.CurrentPlayers = updateWith.CurrentPlayers;
        current.PercentCreated = updateWith.PercentCreated;
        current.MaxPlayers = updateWith.MaxPlayers;
    }
}
