/*
 * Copies the finished flag and every status timestamp from a fresh OperationRessource onto an
 * existing one. Holders of the existing reference therefore see the new values.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class OperationRessourceExtensions
{
    public static void Update(this OperationRessource current, OperationRessource updateWith)
    {
        current.Finished = updateWith.Finished;
        current.TimeDispatch = updateWith.TimeDispatch;
        current.TimeS1 = updateWith.TimeS1;
        current.TimeS3 = updateWith.TimeS3;
        current.TimeS4 = updateWith.TimeS4;
        current.TimeS7 = updateWith.TimeS7;
        current.TimeS8 = updateWith.TimeS8;
        current.TimeS9 = updateWith.TimeS9;

        // UnitStatus is not otherwise copied, so an unfinished update keeps the current status and
        // only a finished update clears it to null.
        if (updateWith.Finished)
            current.UnitStatus = null;
    }
}
