/*
 * Declares a counter set to 0 and five array lists, each created empty when an instance is built.
 * The class defines no other members, so nothing inside it reads or changes these fields.
 */
using System.Collections;

namespace Lanbedex.Dralelix.Common
{
  public class SyncCollection
  {

    private int m_lastQueriedList = 0;

    private System.Collections.ArrayList m_list1 = new System.Collections.ArrayList();

    private System.Collections.ArrayList m_list2 = new System.Collections.ArrayList();
    private System.Collections.ArrayList m_list3 = new System.Collections.ArrayList();
    private System.Collections.ArrayList m_list4 = new System.Collections.ArrayList();
    private System.Collections.ArrayList m_list5 = new System.Collections.ArrayList();


  }
}
