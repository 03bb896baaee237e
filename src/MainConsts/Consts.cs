using UnityEngine;

namespace MainConsts {
  public static class Consts {

    public const int maxLevel               = 76;         // максимальное количество уровней

    // Скорости

    public const float velocityYDispersal     = -24.7f;      // Скорость смерти при делении (Чем меньше тем медленнее)

    // Размеры изображения с персонажем (фиксированных размеров)

    public const float imageWidth           = 1.28f;
    public const float imageHeight          = 1.28f;

    // Параметры игрока

    public const float playerMaxSpeed       = 6.5f;
    public const float playerJumpForceHead  = 533f; // Прыжок игрока с головы
    /// <summary>
    /// The charged jump is about 1.5 times the 533 head jump (800 / 533).
    /// </summary>
    public const float playerJumpForceMax   = 800f; // Заряженный прыжок

    public const float playerPosYDeltaGetTrunk =  0.3f; // Высота падения игрока для потери карманника
    public const int playerWingsFlapCount   = 2; // Сила второго прыжка с крыльями

    public const int numberLevelShowAds     = 6;
    public const float timeRedisplayInterstitial = 60f;

    /// <summary>
    /// Equal X and Y forces push the player back at a 45-degree angle.
    /// </summary>
    public const float vikingDamageForceX   = 600f;
    public const float vikingDamageForceY   = 600f;


  }



}
