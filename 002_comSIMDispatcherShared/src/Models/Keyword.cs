/*
 * Describes a keyword with urgency flags, per-type unit counts, dispatch groups, required
 * equipment and tasks, all raising change notifications through Fody-woven [Reactive] setters.
 * Equality and hashing go by Id alone, while sorting goes by Name, so two keywords with different
 * Ids but the same name compare as 0 yet are not equal.
 */
using ReactiveUI.Fody.Helpers;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;

namespace com.SIMDispatcher.Shared.Models
{
	public class Keyword : ReactiveObject, IEquatable<Keyword>, IComparable<Keyword>
	{
        [Reactive]
        public int Id { get; set; }

        [Reactive]
        public int CommandcenterId { get; set; }

        [Reactive]
        public string Name { get; set; }
        
        [Reactive]
        public bool Urgent { get; set; }

        [Reactive]
        public bool IsForAmbulanceSitting { get; set; }

        [Reactive]
        public bool IsForAmbulanceLying { get; set; }

        [Reactive]
        public bool IsForFireAlarmSystem { get; set; }

        [Reactive]
        public bool IsPoliceRequired { get; set; }
        
        [Reactive]
        public int AmountDoctor { get; set; }

        [Reactive]
        public int AmountDoctorGround { get; set; }
         
        [Reactive]
        public int AmountAmbulance { get; set; }

        [Reactive]
        public int AmountAmbulanceDoctor { get; set; }

        [Reactive]
        public int AmountAmbulanceICU { get; set; }

        [Reactive]
        public int AmountAmbulanceSmall { get; set; }

        [Reactive]
        public int AmountHelicopter { get; set; }

        [Reactive]
        public int AmountHelicopterICU { get; set; }



        [Reactive]
        public string DispatchGroups { get; set; }


        [Reactive]
        public ObservableCollection<UnitEquipment> RequiredEquipment { get; set; }

        [Reactive]
        public ObservableCollection<KeywordTask> Tasks { get; set; }



        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Instances with the same Id are equal even if every other field differs; the reference
        /// check only short-cuts the identical-instance case.
        /// </summary>
        public bool Equals(Keyword other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An exact type match is required, so a subclass instance never equals a Keyword
            // through this overload.
            if (obj.GetType() != typeof(Keyword))
                return false;

            return Equals((Keyword)obj);
        }

        /// <summary>
        /// Agrees with Equals by using Id, so the hash changes whenever Id is reassigned, which
        /// matters while the keyword sits in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }

        /// <summary>
        /// A null other sorts before any keyword; names compare case-insensitively with invariant
        /// culture, and a null Name sorts before any non-null one.
        /// </summary>
        public int CompareTo(Keyword other)
        {
            if (ReferenceEquals(this, other)) return 0;
            if (ReferenceEquals(null, other)) return 1;

            return string.Compare(Name, other.Name, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
