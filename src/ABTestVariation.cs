using System;
using System.Collections.Generic;

/// <summary>
///  Describes a single AB test possiblity
/// </summary>
public class ABTestVariation
{
    // [ { "name": "balance1",........... "range": [0,20],   }
    // [ { "name": "balance1",........... "range": [21,40],  }
    // [ { "name": "balance1",........... "range": [41,60],  }
    // [ { "name": "balance1",........... "range": [61,80],  }
    // [ { "name": "balance1",........... "range": [81,100], } ]

    public ABTestVariation() {}

    public struct Interval
    {
        public Interval( int l, int u ) { Lower = l; Upper = u; }
        public int Lower { get; private set; }
        public int Upper { get; private set; }
    }

    [JsonSerializable("Name")]
    public string Name { get; set; }
    [JsonSerializable("Variation")]
    public string Variation { get; set; }
    [JsonSerializable("Params", JsonOption.Container, typeof(string))]
    public Dictionary<string, string> Params { get; set; }
    public Interval Range { get; set; }
}
