/*
 * Three kinds of tree part, from the trunk down to a small branch.
 */
using UnityEngine;

public enum TreeBranchType {
    TreeTrunk,
    BigBranch,
    SmallBranch
}
