using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Ink;

namespace TalmeRen.Utilities.Bezier
{
    /// <summary>
    /// Smooths live pen input packet by packet. The last smoothed point is cached and prepended to
    /// the next packet, so the curve joins up across packets.
    /// </summary>
    public class BezierFilter
    {
        public StylusPointCollection initialStylusPoints = null;

        private bool isInitialized = false;

        private const int INITIAL_COUNT = 1;

        private StylusPointCollection cachedPoints = null;

        /// <summary>
        /// This method will be called whenever new input was recorded.
        /// </summary>
        public bool FilterPoints(RawStylusInput rawStylusInput, DrawingAttributes drawAtt)
        {
            bool areAlreadySent = false;
            StylusPointCollection inputPoints = rawStylusInput.GetStylusPoints();
            // Until initialization is done, packets pass through unchanged and the method returns
            // false.
            if (!isInitialized)
            {
                if (initialStylusPoints == null)
                {
                    // Because cursor will move as the pointer moves, 
                    // we cannot make sure which point will be return
                    // as the first one. Therefore, we must save initialStylusPoints and dismiss the 
                    // initial points.
                    initialStylusPoints = new StylusPointCollection(inputPoints.Description);
                }
                initialStylusPoints.Add(inputPoints);
                // With INITIAL_COUNT at 1, the first non-empty packet completes initialization; an
                // empty packet leaves it pending.
                if (initialStylusPoints.Count >= INITIAL_COUNT)
                {
                    // Create cachePoints
                    cachedPoints = new StylusPointCollection(inputPoints.Description, INITIAL_COUNT);
                    for (int i = 0; i < INITIAL_COUNT; i++)
                    {
                        cachedPoints.Add(initialStylusPoints[initialStylusPoints.Count - INITIAL_COUNT + i]);
                    }
                    isInitialized = true;
                }
                areAlreadySent = false;
            }
            else
            {
                StylusPointCollection curvePoints =
                       BezierHelper.GetBezierStylusPoints(new StylusPointCollection(inputPoints.Description) { cachedPoints, inputPoints }, drawAtt);
                if (curvePoints.Count >= cachedPoints.Count)
                {
                    // Calculate minus 1 point from curvePoints, then cache 1 point.
                    // We set newInput as the result.
                    for (int i = 0; i < cachedPoints.Count; i++)
                    {
                        // The cache takes the last cachedPoints.Count smoothed points, so they are
                        // sent now and prepended again next time.
                        cachedPoints[i] = curvePoints[curvePoints.Count - cachedPoints.Count + i];
                    }
                    if (curvePoints.Count > cachedPoints.Count)
                    {
                        // That is, there are some new points.
                        // Keep the last point staying in cache.
                        StylusPointCollection creation = new StylusPointCollection(curvePoints.Skip(cachedPoints.Count));
                        rawStylusInput.SetStylusPoints(creation);
                        areAlreadySent = false;
                    }
                    else
                    {
                        // possbile: do not send rawStylusInput
                        // therefore, rawStylusInput will be sent automatically.
                        areAlreadySent = true;
                    }
                }
                else
                {
                    // possible:
                    //      cachedPoints is changed, or 
                    //      rawStylusInput is moved very quickly.
                    cachedPoints = curvePoints;
                    areAlreadySent = true;
                }
            }
            // Returns true only when the packet was left unchanged after initialization, and false
            // while initializing or when smoothed points were set.
            return areAlreadySent;
        }
    }
}
