/*
 * MonoBehaviour that only holds a DataManager reference assigned from outside.
 */
using UnityEngine;

namespace BrivoMex.Data
{
	public class DataManagerStub : MonoBehaviour
	{

		public DataManager							data;

	}
}
