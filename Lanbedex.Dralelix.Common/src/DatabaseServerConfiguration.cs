/*
 * Holds two connection strings, a general one and one for the business model. Both start as empty
 * strings rather than null, so callers can read them before anything is set.
 */
namespace Lanbedex.Dralelix.Common
{
  public class DatabaseServerConfiguration
  {
      private string m_connectionString = "";

      private string m_businessModelConnectionString = "";

      public string ConnectionString
      {
          get
          {
              return m_connectionString;
          }
          set
          {
              m_connectionString = value;
          }
      }

      public string BusinessModelConnectionString
      {
          get
          {
              return m_businessModelConnectionString;
          }
          set
          {
              m_businessModelConnectionString = value;
          }
      }
    }
}
