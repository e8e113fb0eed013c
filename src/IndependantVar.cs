/*
 * Holds one independent variable's grid values as a private array and remembers the pair of
 * neighbouring indices (brackets) found by the last Find. Find binary-searches the array, which it
 * assumes is ascending, and its return code tells whether a value lies below, above, between or on
 * a grid point. Insert relies on that code and on the brackets Find leaves behind to choose the
 * slot for a new value. Values hands out copies, while the indexer, SetValue and InsertAt work on
 * the array directly.
 */
using System;

namespace BelneLia.Hydraulics.PropertyUtilities
{

    //-------------------------------------------------------------------------
    // Private class to store and perform calculations on independent variables 
    // in the property grid.

    internal class IndependantVar
    {

        /// <summary>
        /// Replaced wholesale by InsertAt on every insertion rather than resized in place.
        /// </summary>
        double[]        lclRange;
        /// <summary>
        /// Both brackets start at -1 and are rewritten by every Find call.
        /// </summary>
        int             lclLoBracket;
        int             lclHiBracket;
        /// <summary>
        /// -1 marks no type yet; the IndependantVariableType setter only writes while the stored
        /// value is below 1.
        /// </summary>
        PropertyType    lclRangeType = (PropertyType)(-1);

        //---------------------------------------------------------------------

        internal IndependantVar(PropertyType propType, double[] values)
        {
            lclRangeType = propType;
            Values       = values;
            lclLoBracket = -1;
            lclHiBracket = -1;
        }

        //---------------------------------------------------------------------

        internal double[] Values
        {
            // Returns a copy, so callers cannot alter the grid through the returned array.
            get
            {
                if (lclRange != null)
                {
                    double[] temp = new double[lclRange.Length];
                    lclRange.CopyTo(temp, 0);
                    return temp;
                }
                return null;
            }
            set
            {
                // Copies only on the first assignment, which the constructor makes, so later
                // assignments are ignored; a null value here throws NullReferenceException at
                // value.Length.
                if (lclRange == null)
                {
                    lclRange = new double[value.Length];
                    value.CopyTo(lclRange, 0);
                }
            }
        }

        //---------------------------------------------------------------------

        internal void CopyTo(double[] array, int index)
        {
            lclRange.CopyTo(array, index);
        }

        //---------------------------------------------------------------------

        internal int Find(double theValue)
        {
            int intSize = lclRange.Length;

            // Return codes: -3 below the first value, -2 above the last, -1 strictly between two
            // points, otherwise the index of an exact match; each branch also sets the brackets.
            if (theValue < lclRange[0])
            {
                lclLoBracket = -1;
                lclHiBracket =  0;
                return -3;
            }
            else if (theValue == lclRange[0])
            { 
                lclLoBracket = 0;
                lclHiBracket = 1;
                return 0;
            }
            else if (theValue > lclRange[intSize - 1])
            {
                lclLoBracket = -1;
                lclHiBracket = intSize - 1;
                return -2;
            }
            else if (theValue == lclRange[intSize - 1])
            {
                lclLoBracket = intSize - 2;
                lclHiBracket = intSize - 1;
                return intSize - 1;
            }
            else
            {
                // Example with {1,3,5,7} and 4: mid=1 gives 4>3 so the lower bound becomes 2;
                // mid=2 gives 4<5 so the upper bound becomes 2; the loop ends with brackets 1 and
                // 2 and returns -1.
                int theLowerBound = 0;
                int theUpperBound = intSize - 1;
                while (theLowerBound < theUpperBound)
                {
                    int mid = (theLowerBound + theUpperBound)/2;
                    if (theValue > lclRange[mid])
                        theLowerBound = mid + 1;
                    else if (theValue == lclRange[mid])
                    {
                        lclLoBracket = mid - 1;
                        lclHiBracket = mid;
                        return mid;
                    }
                    else
                        theUpperBound = mid;
                }

                // theLowerBound is now the first index whose value exceeds theValue, so the two
                // brackets straddle it.
                lclLoBracket = theLowerBound - 1;
                lclHiBracket = theLowerBound;
                return -1;
            }
        }

        //---------------------------------------------------------------------

        internal double GetValue(int index)
        {
            // Out-of-range reads return RealValue.FEMPTY instead of throwing.
            if (index < 0 || index >= lclRange.Length)
                return RealValue.FEMPTY;
            else
                return lclRange[index];
        }

        //---------------------------------------------------------------------

        internal int HiBracket
        {
            get
            {
                if (lclHiBracket >= 0)
                    return lclHiBracket;
                else
                    return RealValue.EMPTY;
            }
            set
            {
                // Accepts only 1 through Length-1; zero and out-of-range values are ignored
                // without error.
                if (value > 0 && value < lclRange.Length)
                    lclHiBracket = value;
            }
        }

        //---------------------------------------------------------------------

        internal PropertyType IndependantVariableType
        {
            get { return lclRangeType; }
            set 
            {
                if ((int)lclRangeType < 1)
                    lclRangeType = value;
            }
        }

        //---------------------------------------------------------------------

        internal int Insert(double theValue, int flag)
        {
            // flag is expected to be what Find returned for theValue; Insert calls Find again, so
            // the high bracket it uses below is fresh.
            int intSize = lclRange.Length;
            // An empty array would make Find read index 0, so this case is handled before the
            // search.
            if (intSize == 0)
            {
                // Just Add the Value and return with the state...
                InsertAt(0, theValue);
                return 0;
            }
            else
            {
                // Check if the Value already exists...
                if (Find(theValue) >= 0)
                    return -1;
                else
                {
                    // It is not Found, Use the State and Insert this Value.
                    if (flag == -3)
                    {
                        InsertAt(0, theValue);
                        flag = 0;
                    }
                    else if (flag == -2)
                    {
                        InsertAt(intSize, theValue);
                        flag = intSize;
                    }
                    else
                    {
                        // Inserting at the high bracket shifts that point and everything above it
                        // up one; with {1,3,5,7} and 4 this yields {1,3,4,5,7} and returns 2.
                        InsertAt(lclHiBracket, theValue);
                        flag = lclHiBracket;
                    }
                    return flag;
                }
            }
        }

        //---------------------------------------------------------------------

        internal int Length()
        {
            return lclRange.Length;
        }

        //---------------------------------------------------------------------

        internal int LoBracket
        {
            get
            {
                // Returns EMPTY only while the high bracket is still negative, as before any Find;
                // otherwise the stored low bracket, which can itself be -1.
                if (lclHiBracket >= 0)
                    return lclLoBracket;
                else
                    return RealValue.EMPTY;
            }
            set
            {
                if (value > 0 && value < lclRange.Length)
                    lclLoBracket = value;
            }
        }

        //---------------------------------------------------------------------

        internal double this[int index]
        { 
            get 
            {
                if (index < 0 || index >= lclRange.Length)
                    return RealValue.FEMPTY;
                else
                    return lclRange[index];
            }
            set
            {
                // Out-of-range writes are dropped silently, as in SetValue.
                if (index >= 0 && index < lclRange.Length)
                    lclRange[index] = value;
            }
        }

        //---------------------------------------------------------------------

        internal void SetValue(int Index, double theValue)
        {
            if (Index < 0 || Index >= lclRange.Length)
                return;
            lclRange[Index] = theValue;
        }

        //---------------------------------------------------------------------
        
        private void InsertAt(int  index, double theValue)
        {
            // index may range from 0 to Length; elements before it keep their position and those
            // at or after it move up by one, leaving the slot for theValue.
            double[] newRange = new double[lclRange.Length+1];
            for (int i=0; i < lclRange.Length; i++)
            {
                if (i < index)
                    newRange[i] = lclRange[i];
                if (i >= index)
                    newRange[i+1] = lclRange[i];
            }
            newRange[index] = theValue;
            lclRange = newRange;
        }

        //---------------------------------------------------------------------

    }
}
