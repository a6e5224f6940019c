/*
 * Overwrites an existing operation in place with an update's state, agent names, caller, times,
 * keywords, location, number, urgency, text, patients and tasks; fields not listed keep their
 * current values.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class OperationExtensions
{
    public static void Update(this Operation current, Operation updateWith)
    {
        current.State = updateWith.State;
        current.AgentNameDispatched = updateWith.AgentNameDispatched;
        current.AgentNameOpened = updateWith.AgentNameOpened;
        current.CallerName = updateWith.CallerName;
        current.CallerNumber = updateWith.CallerNumber;
        current.CreatedOn = updateWith.CreatedOn;
        current.DetectedMissionId = updateWith.DetectedMissionId;
        current.DispatchedOn = updateWith.DispatchedOn;
        current.Keyword1 = updateWith.Keyword1;
        current.Keyword2 = updateWith.Keyword2;
        current.Keyword3 = updateWith.Keyword3;
        current.Keyword4 = updateWith.Keyword4;
        current.Keyword5 = updateWith.Keyword5;
        current.Keyword6 = updateWith.Keyword6;
        current.Location = updateWith.Location;
        current.Number = updateWith.Number;
        current.PickupOn = updateWith.PickupOn;
        current.Urgent = updateWith.Urgent;
        current.Text = updateWith.Text;
        // Patients and Tasks are assigned, not rebuilt, so both operations hold the same values
        // afterwards.
        current.Patients = updateWith.Patients;
        current.Tasks = updateWith.Tasks;
    }
}
