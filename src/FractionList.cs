/*
 * Holds a list of component fractions, each an IRealValueWithCallBack, and can scale them so they
 * sum to one. Add rejects items of other types, the typed indexer casts on read, and HasEmpty
 * guards Normalise against entries still holding the unset marker.
 */
using BelneLia.Hydraulics.PropertyUtilities;

namespace BelneLia.Hydraulics.PropertyUtilities
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class FractionList : System.Collections.ArrayList, IFractionList
    {
        /// <summary>
        /// The cast sits inside an empty catch, so an item of the wrong type leaves
        /// FractionComponent null and reaches the explicit exception. A null Item ends there too,
        /// so nulls are never stored through Add.
        /// </summary>
        public override int Add(object Item)
        {
            IRealValueWithCallBack FractionComponent = null;
            try
            {
                try
                {
                    FractionComponent = (IRealValueWithCallBack)Item;
                }
                catch
                {

                }
                if (FractionComponent != null)
                {
                    return base.Add(Item);
                }
                else
                {
                    throw new System.Exception("Object Of Type Not Derived From IRealValueWithCallBack");
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// This Method Divides Per Component Fraction By Sum Of Fractions
        /// </summary>
        public void Normalise()
        {
            // Unknown equals the marker HasEmpty tests for; FractionSum starts with it but is
            // reset to 0.0 before summing.
            const double Unknown = -32767.0;

            int i = RealValue.EMPTY;
            int Count = RealValue.EMPTY;
            IRealValueWithCallBack FractionComponent = null;
            double FractionSum = Unknown;

            // If any entry holds the unset marker, the method returns without changing anything
            // and without an error.
            if (HasEmpty())
            {
                return;
            }

            try
            {
                FractionSum = 0.0;
                Count = this.Count;

                for (i = 0; i < Count; i++)
                {
                    FractionComponent = this[i];
                    FractionSum += FractionComponent.Value;
                }

                // Example: values 1 and 3 give a sum of 4 and become 0.25 and 0.75. An empty list
                // gives a sum of 0 and throws, as do values 2 and -2.
                if (FractionSum <= 0.0)
                {
                    throw new System.Exception("Unable To Normalise Composition");
                }

                for (i = 0; i < Count; i++)
                {
                    FractionComponent = this[i];
                    FractionComponent.Value = FractionComponent.Value / FractionSum;
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Hides ArrayList's object indexer with a typed one. Reading an element of another type
        /// throws InvalidCastException, and an out-of-range Index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IRealValueWithCallBack this[int Index]
        {
            get
            {
                try
                {
                    return (IRealValueWithCallBack)(base[Index]);
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
            set
            {
                try
                {
                    base[Index] = value;
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
        }
        // Checks for unset composition
        public bool HasEmpty()
        {
            // Exact equality is used, so only a value of precisely -32767.0 counts as unset; an
            // empty list returns false.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Value == -32767.0)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
