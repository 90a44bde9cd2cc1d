/*
 * A serializable record pairing a time with HistoryItem entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
  [Serializable]
  public class HistorySnapshot
  {
    public float time;
    public List<HistoryItem> items = new List<HistoryItem>();
  }
}
