/*
 * A mutable holder for an X, Y, Z coordinate. The parameterless constructor leaves all three at 0;
 * the other sets all three at once. There is no equality override, so two points with equal
 * coordinates compare unequal with == unless they are the same instance.
 */
namespace Lanbedex.Dralelix.Common
{
  public class Point3D
  {
    #region Member Variables

    private double m_xCoord;

    private double m_yCoord;

    private double m_zCoord;

    #endregion

    #region Properties

    public double XCoordinate
    {
      get
      {
        return m_xCoord;
      }
      set
      {
        m_xCoord = value;
      }
    }

    public double YCoordinate
    {
      get
      {
        return m_yCoord;
      }
      set
      {
        m_yCoord = value;
      }
    }

    public double ZCoordinate
    {
      get
      {
        return m_zCoord;
      }
      set
      {
        m_zCoord = value;
      }
    }
    #endregion

    #region Cosntructors

    public Point3D()
    {

    }

    public Point3D(double xCoord, double yCoord, double zCoord)
    {
      m_xCoord = xCoord;
      m_yCoord = yCoord;
      m_zCoord = zCoord;
    }
    #endregion
  }
}
