using System;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup.GridTransformationGroup
{
    /// <summary>
    /// The user will define a transformation the instant they create one and they're required to specify points where they need them.
    /// This happens without error checking, so that the user can set these up when they're not really ready. We don't really care about
    /// the validity of the transformation until a request is made to do the transformation, and since parameters have been set correctly,
    /// we get an object reference that knows exactly how to do the transformation with a few pieces of information missing.
    /// </summary>
    public class GridTransformation : IGridTransformation
    { 
        #region Private Variables
        private bool m_initialised;

        private string m_transformationName;
        private string m_toGridSystem;
        private string m_fromGridSystem;

        private double m_majorSemiAxisMetres;
        private double m_flattening;
        private double m_deltaXMetres;
        private double m_deltaYMetres;
        private double m_deltaZMetres;
        private double m_centralScaleFactor;
        private double m_falseEast;
        private double m_falseNorth;
        private double m_centralMeridianRad;
        private double m_latOriginRad;
        private double m_fromGridPt1East;
        private double m_fromGridPt1North;
        private double m_fromGridPt2East;
        private double m_fromGridPt2North;
        private double m_toGridPt1East;
        private double m_toGridPt1North;
        private double m_toGridPt2East;
        private double m_toGridPt2North;
        /// <summary>
        /// NaN by default, set in the constructor. Initialise passes it to the utility; NaN selects
        /// the datum shift without height.
        /// </summary>
        private double m_heightAdjustment;
        private IGridTransformationConstants.TransformationType m_transformationType;

        private GridTransformationUtility m_transformationUtility;
        #endregion
        


        #region Public Parameters

        public double MajorSemiAxisMetres
        {
            get { return m_majorSemiAxisMetres; }
            set { m_majorSemiAxisMetres = value; }
        }

        public double Flattening
        {
            get { return m_flattening; }
            set { m_flattening = value; }
        }

        public double DeltaXMetres
        {
            get { return m_deltaXMetres; }
            set { m_deltaXMetres = value; }
        }

        public double DeltaYMetres
        {
            get { return m_deltaYMetres; }
            set { m_deltaYMetres = value; }
        }

        public double DeltaZMetres
        {
            get { return m_deltaZMetres; }
            set { m_deltaZMetres = value; }
        }

        public double CentralScaleFactor
        {
            get { return m_centralScaleFactor; }
            set { m_centralScaleFactor = value; }
        }

        public double FalseEast
        {
            get { return m_falseEast; }
            set { m_falseEast = value; }
        }

        public double FalseNorth
        {
            get { return m_falseNorth; }
            set { m_falseNorth = value; }
        }

        /// <summary>
        /// Despite the name, the utility converts this value from degrees to radians, so it is
        /// expected to hold degrees.
        /// </summary>
        public double CentralMeridianRad
        {
            get { return m_centralMeridianRad; }
            set { m_centralMeridianRad = value; }
        }

        public double LatOriginRad
        {
            get { return m_latOriginRad; }
            set { m_latOriginRad = value; }
        }

        public double FromGridPt1East
        {
            get { return m_fromGridPt1East; }
            set { m_fromGridPt1East = value; }
        }

        public double FromGridPt1North
        {
            get { return m_fromGridPt1North; }
            set { m_fromGridPt1North = value; }
        }

        public double FromGridPt2East
        {
            get { return m_fromGridPt2East; }
            set { m_fromGridPt2East = value; }
        }

        public double FromGridPt2North
        {
            get { return m_fromGridPt2North; }
            set { m_fromGridPt2North = value; }
        }

        public double ToGridPt1East
        {
            get { return m_toGridPt1East; }
            set { m_toGridPt1East = value; }
        }

        public double ToGridPt1North
        {
            get { return m_toGridPt1North; }
            set { m_toGridPt1North = value; }
        }

        public double ToGridPt2East
        {
            get { return m_toGridPt2East; }
            set { m_toGridPt2East = value; }
        }

        public double ToGridPt2North
        {
            get { return m_toGridPt2North; }
            set { m_toGridPt2North = value; }
        }

        public string ToGridSystem
        {
            get { return m_toGridSystem; }
            set { m_toGridSystem = value; }
        }

        public string FromGridSystem
        {
            get { return m_fromGridSystem; }
            set { m_fromGridSystem = value; }
        }

        public string GridTransformationName
        {
            get { return m_transformationName; }
            set { m_transformationName = value; }
        }

        public IGridTransformationConstants.TransformationType TransformationType
        {
            get { return m_transformationType; }
            set { m_transformationType = value; }
        }

        /// <summary>
        /// Used when transforming from UTM to Local Grid
        /// </summary>
        public double HeightAdjustment
        {
            get { return m_heightAdjustment; }
            set { m_heightAdjustment = value; }
        }
        #endregion


        /// <summary>
        /// Creates the COM objects up front, but the object stays uninitialised until
        /// Initialise(out string) succeeds.
        /// </summary>
        public GridTransformation()
        {
            m_transformationUtility = new GridTransformationUtility();
            m_transformationUtility.Initialise();
            m_initialised = false;
            m_heightAdjustment = double.NaN;
        }

        /// <summary>
        /// Will determine the direction of the conversion and convert the grid coordinates accordingly.
        /// The Conversion object needs the Grid Type set, and the appropriate values in order for the conversion
        /// to work. More HAVE to be set for a successful conversion.
        /// </summary>
        /// <param name="convObject">IGridTransformationConversion object.</param>
        /// <param name="errorMessage">The outputted error.</param>
        /// <returns>Returns true if the transformation was successful, otherwise false.</returns>
        public bool ConvertGridCoordinates(ref IGridTransformationConversionObject convObject, out string errorMessage)
        {
            bool retBool = false;
            errorMessage = "";

            // An uninitialised object is rejected here. Conversions need an explicit prior call to
            // Initialise.
            if (!m_initialised)
            {
                retBool = false;
                errorMessage = "GridTransformation Object not initialased.";
            }
            else if (convObject == null)
            {
                retBool = false;
                errorMessage = "Conversion Object set to null.";
            }
            else if (TransformationType == IGridTransformationConstants.TransformationType.GPSLLToLocalLL)
            {
                // First thing we want to do is ensure the values are zero
                convObject.LocalEasting = 0;
                convObject.LocalNorthing = 0;

                double estimatedEast, estimatedNorth, estimatedHeight;

                if (!m_initialised)
                {
                    string error = "";
                    Initialise(out error);
                }

                if (m_transformationUtility.ConvertGPSToLocalGrid(convObject.GPSLong, convObject.GPSLat, convObject.GPSHeight,
                                                                  out estimatedEast, out estimatedNorth,
                                                                  out estimatedHeight, out errorMessage))
                {
                    retBool = true;
                }

                // The outputs are copied even when the conversion fails, so a failure writes zeros
                // and a NaN height into convObject.
                convObject.LocalHeight = estimatedHeight;
                convObject.LocalEasting = estimatedEast;
                convObject.LocalNorthing = estimatedNorth;
            }

            return retBool;
        }


        /// <summary>
        /// Succeeds at most once. Later calls return true without reapplying the properties.
        /// </summary>
        public bool Initialise(out string errorMessage)
        {
            bool retBool = false;
            errorMessage = "";

            try
            {
                if (m_initialised == true)
                    return true;

                if (m_transformationUtility.SetGridTranslationParameters(m_majorSemiAxisMetres, m_flattening, m_deltaXMetres,
                                                   m_deltaYMetres, m_deltaZMetres, m_centralScaleFactor,
                                                   m_falseEast, m_falseNorth, m_centralMeridianRad,
                                                   m_latOriginRad,
                                                   m_fromGridPt1East, m_fromGridPt1North, m_fromGridPt2East,
                                                   m_fromGridPt2North, m_toGridPt1East,
                                                   m_toGridPt1North, m_toGridPt2East,
                                                   m_toGridPt2North, m_heightAdjustment, out errorMessage))
                {
                    m_initialised = true;
                    retBool = true;
                }
                else
                {
                    m_initialised = false;
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Exception occurred: " + ex.Message;
                m_initialised = false;
                retBool = false;
            }

            return retBool;
        }
        
    }
}
