/*
 * Stores the mystery box sequences and picks one for the player, keeping the chosen index in
 * Persistence so later reads return the same sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class MysteryBoxDatabase : ScriptableObject {
    public List<MysteryBoxSequence> sequences = new List<MysteryBoxSequence>();

    public MysteryBoxSequence MysteryBoxSequence {
        get {
            // -1 means no sequence has been chosen yet; the int overload of Random.Range excludes
            // its maximum, so the index spans 0 to Count-1.
            if(Persistence.MysteryBoxSequence == -1)
                Persistence.MysteryBoxSequence = UnityEngine.Random.Range(0,sequences.Count);
            return sequences[Persistence.MysteryBoxSequence];
        }
    }


    public void AssembleSequences() {
        foreach(MysteryBoxSequence s in sequences)
            s.AssembleSequence();
    }
}
