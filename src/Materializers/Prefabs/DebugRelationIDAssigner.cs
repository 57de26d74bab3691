/*
 * Component holding a block relation type, set through Initialize.
 */
using TMPro;
using UnityEngine;

public class DebugRelationIDAssigner : MonoBehaviour {


    
    public Block.RelationType Relation;

    public void Initialize(Block.RelationType relation)
    {
        Relation = relation;
    }
}
