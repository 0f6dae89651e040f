/*
 * Builds the scene hierarchy for runtime objects when its GameObject wakes. It stores itself in
 * the static Singleton and creates empty containers for ragdolls, live and dead units, dead
 * troops, arrows, effects, cards, their pools and path-finding proxies. It parents all of them
 * under its own object. Other code reaches these containers through the singleton, so they exist
 * only after Awake has run; a second instance would replace the reference and build its own set.
 */
using UnityEngine;

public class RootManager: MonoBehaviour
{
    public static RootManager Singleton;


    /// <summary>
    /// Every public container field is overwritten in Awake, so values assigned in the inspector
    /// are not kept.
    /// </summary>
    public GameObject ragdollStorage;

    public GameObject ragdollStoragePool;

    public GameObject TheTroopUnitsRoot;

    public GameObject TheTroopUnitsRootDead;

    public GameObject TheTroopDead;

    public GameObject TheArrowPool;

    public GameObject TheArrows;

    public GameObject TheEffects;

    public GameObject TheEffectPool;


    public GameObject TheCards;
    public GameObject TheCardsPool;

    public GameObject ThePathFindProxyRoot;

    /// <summary>
    /// The parent of every container: this component's own GameObject.
    /// </summary>
    GameObject AllUnitRelated;

   
    void Awake()
    {
        Singleton = this;
        AllUnitRelated = this.gameObject;
        ragdollStorage = new GameObject("Ragdolls");
        ragdollStoragePool = new GameObject("RagdollPool");

        TheTroopUnitsRoot = new GameObject("AllUnits");
        TheTroopUnitsRootDead = new GameObject("AllUnitsDead");
        TheTroopDead = new GameObject("TheTroopDead");

        TheEffects = new GameObject("TheEffects");
        TheEffectPool = new GameObject("TheEffectPool");

        TheArrowPool = new GameObject("TheArrowPool");
        TheArrows = new GameObject("TheArrows");
       
        TheCards = new GameObject("TheCards");
        TheCardsPool = new GameObject("TheCardsPool");

        ThePathFindProxyRoot = new GameObject("AllUnitPathProxies");
       

        GameUtil.AssignChildParent(ragdollStorage, AllUnitRelated);
        GameUtil.AssignChildParent(ragdollStoragePool, AllUnitRelated);

        GameUtil.AssignChildParent(TheTroopUnitsRoot, AllUnitRelated);
        GameUtil.AssignChildParent(TheTroopUnitsRootDead, AllUnitRelated);
        GameUtil.AssignChildParent(TheTroopDead, AllUnitRelated);

        GameUtil.AssignChildParent(TheEffects, AllUnitRelated);
        GameUtil.AssignChildParent(TheEffectPool, AllUnitRelated);
        GameUtil.AssignChildParent(TheArrowPool, AllUnitRelated);
        GameUtil.AssignChildParent(TheArrows, AllUnitRelated);

        GameUtil.AssignChildParent(TheCards, AllUnitRelated);
        GameUtil.AssignChildParent(TheCardsPool, AllUnitRelated);

        GameUtil.AssignChildParent(ThePathFindProxyRoot, AllUnitRelated);

    }

}
