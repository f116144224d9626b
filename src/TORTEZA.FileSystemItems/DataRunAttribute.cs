/*
 * Holds one run's offset and length values, an enum choice and a nested list of runs, and numbers
 * every new instance from a counter that the whole class shares.
 */
using System.Collections.Generic;

namespace TORTEZA.FileSystemItems
{
    public class DataRunAttribute
    {
 

        private static long Iterator = 1;

    
        public enum Operation
        {
            realtiveAdd = 0,
            relativeMinus = 1
        }

        public DataRunAttribute()
        {
          
            // Post-increment gives the first instance 1 and the second 2, and so on.
            Index = Iterator++;

        }

        public long Index { set; get; }

        public long PreviousIndex { set; get; }

        public long NextIndex { set; get; }

        public long LogicalVCNOffsetInCluster { set; get; }
        public long VCNOffset { set; get; }

        public long LogicalClusterLength { set; get; }

        public long ClusterLength { set; get; }

        public List<DataRunAttribute> DataRuns { set; get; }

        public Operation OffsetRealtiveToPreviousOperation { set; get; }
    }
}
