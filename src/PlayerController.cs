using UnityEngine;
using UnityEngine.UI;
using MainConsts;

/// <summary>
/// Drives the hero from a bare head up to a full body. It keeps the active collider, the ground
/// check, the jump force and the use button in step with the parts in partsBody.
/// </summary>
public class PlayerController : MonoBehaviour {
    public GameObject gameController;//Контроллер

    public GameObject objPlayer;//Obj игрока
    public GameObject part_body;//Объект часть игрока туловище
    public GameObject part_body_foot_1;//Объект часть игрока ноги левая
    public GameObject part_body_foot_2;//Объект часть игрока ноги правая
    public GameObject part_body_hand_1;//Объект часть игрока руки левая
    public GameObject part_body_hand_2;//Объект часть игрока руки правая
    public GameObject part_body_hand_2_item;//Объект часть игрока руки правая, но с предметом в руке
    public GameObject part_body_wing_1;//Объект часть игрока крылья левые
    public GameObject part_body_wing_2;//Объект часть игрока крылья правые

    public GameObject hand_items_4;//Объект с шаблоном предмета 4 - лопата
    public GameObject hand_items_5;//Объект с шаблоном предмета 5 - кирка

    public GameObject colliderHead;//Колайдер головы
    public GameObject colliderHeadBody;//Колайдер головы и туловища
    public GameObject colliderHeadBodyHand;//Колайдер головы, туловища и рук
    public GameObject colliderHeadBodyFoot;//Колайдер головы, туловища и ног
    public GameObject colliderHeadBodyHandFoot;//Колайдер головы, туловища, рук и ног

    public GameObject colliderCheckNotFitFoot; //Колайдер проверки простановки ног не в своих сокетах

    public GameObject button_jump;//Объект кнопки прыжка
    public GameObject button_use;//Объект кнопки использования/поднятия
    public GameObject button_side;//Объект кнопки бега в сторону прыжка

    public GameObject groundCheckHead;//Проверка земли только для игрока без тела
    public GameObject groundCheckTrunk;//Проверка земли только для игрока с телом
    public GameObject groundCheckHand;//Проверка земли для игрока с телом и руками
    public GameObject groundCheckFoot;//Проверка земли для игрока с телом и ногами
    public GameObject groundCheckHandFoot;//Проверка земли для игрока со всем телом
    
    public Animator animatorPlayer;//Управление анимацией игрока
    public Animator animatorPlayerHead;//Управление анимацией головы игрока
    public Animator animatorPlayerHands;//Управление анимацией рук игрока
    public Animator animatorPlayerWings;//Управление анимацией крыльев игрока

    public int currentLevel;//Текущий уровень

    float moveDirection; //Направление перемещения (при нажатии влево или вправо)
    bool isMoveSidePress;//Нажата ли кнопка в сторону прыжка
    bool isFaceRight = true;//Повернут ли игрок направо
    bool isFirstMove;//Игрок уже двигался?
    bool isCanJump = true;//Можно ли прыгать
    bool isInputControl = true;//Может ли игрок управлять персонажем
    bool isCanFlap = true;//Можно ли флапать крыльями
    int currentFlapCount;//Количество оставшихся флапов крыльями
    bool needAllowInputControl;//Нужно ли запустить таймер разблокировки управления персонажем

    float jumpForceCurrent;//Текущая сила прыжка
    PresencePartsBody partsBody;//Части игрока, которые присутствуют
    bool checkGroundOut;//Ожидать ли выхода с земли объекта (например, в момент прыжка)

    GlobalManager objGlobal;//Объект Глобал
    PanelHint pnlHint;//Панель с Hint
    PanelStars pnlStars;//Панель со звездочками на таймере
    DialogTutorial dlgTutorial;//Диалог обучения
    ModelLevel modelLevel;//Модель сохранений по уровням
    ModelAnalytics modelAnalytics;//Модель статистики
    AudioSource soundJump;//Звук прыжка

    void Start() {
        objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();
        pnlHint = GameObject.Find("int_panel_hint").GetComponent<PanelHint>();
        pnlStars = GameObject.Find("int_panel_stars").GetComponent<PanelStars>();
        dlgTutorial = GameObject.Find("dlg_tutorial").GetComponent<DialogTutorial>();
        modelLevel = GameObject.Find("model_level").GetComponent<ModelLevel>();
        modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();
        currentLevel = gameController.GetComponent<GameController>().currentLevel;
        soundJump = GameObject.Find("aud_jump").GetComponent<AudioSource>();

        // The pickup list is cleared before the reset, so no item touched before the level started
        // can be picked up.
        PlayerCollision.ClearItemCollisionToList();
        // PripertyReset runs only after every lookup above is done, because it touches the
        // animators and the ground checks and calls UpdateInventory.
        PripertyReset();
        SetColliderDefault();
        InterfaceUpdateButton();
    }

    void Update() {
        //Управление игроком, если действие происходит
        if (isInputControl) { PlayerMove(moveDirection); }

        //Если персонаж стоит на объкте, то восстановить кол-во возможных флапов крыльями
        if (IsGrounded()) {
            // Two wing flaps are available after each landing. The count is refilled on every
            // frame spent on the ground.
            currentFlapCount = Consts.playerWingsFlapCount;
            // This waits for the first grounded frame after SetNeedInputControl. Then it gives
            // control back, resets the body to a bare head and refreshes the buttons once.
            if (needAllowInputControl) {
                SetInputControl(true);
                gameController.GetComponent<GameController>().ThrowItems(false, false);
                PripertyReset();
                InterfaceUpdateButton();
                needAllowInputControl = false;
            }
        }
    }

    //Разрешить или запретить управление игроком
    public void SetInputControl(bool active) { isInputControl = active; }
    public void SetNeedInputControl() { needAllowInputControl = true; }

    //Движение в определенную сторону, когда прыжок или поднятие предмета
    public void PlayerSideDown(float direction) {
        isMoveSidePress = true;
        moveDirection = direction;
    }
    public void PlayerSideUp() {
        isMoveSidePress = false;
        moveDirection = 0;
    }
    public void PlayerSideNavigation(float direction) {
        // A new direction is taken only while the side button is held. Without this, moveDirection
        // would stay nonzero after release.
        if (isMoveSidePress) { moveDirection = direction; }
    }

    //Прыжок игрока
    public void PlayerJump() {
        // isCanJump is a 0.1 s lock, released by PlayerJumpStateOut. Repeated presses inside that
        // window do nothing, whether on the ground or in the air.
        if (isCanJump) { //Только если можно прыгать
            isCanJump = false;
            Invoke("PlayerJumpStateOut", 0.1f);
            
            if (IsGrounded()) { //Если стоит на земле, то прыгнуть
                // jump_state is set only when the hero has feet. checkGroundOut is cleared so
                // PlayerMove does not end the jump animation before PlayerJumpStartCheck sets it
                // again.
                if (partsBody.Foots) {
                    checkGroundOut = false;
                    animatorPlayer.SetBool("jump_state", true);
                }
                PlayerJumpForce();
                CheckFirstMove();
                CheckTutorialEvent(1, "dev_jump", "Tutorial Jump");
                soundJump.Play();
            } else if (partsBody.Wings) { //Если есть крылья, можно флапать
                // A flap needs a charge left in currentFlapCount (at most 2) and the 0.05 s flap
                // cooldown to be over. The animation flag stays on for 0.1 s.
                if (currentFlapCount > 0 && isCanFlap) {
                    isCanFlap = false;
                    animatorPlayerWings.SetBool("flap_state", true);//Анимация
                    Invoke("PlayerFlapStateOutAnim", 0.1f);//Оключить анимацию
                    Invoke("PlayerFlapStateOut", 0.05f);//Кулдаун до следующего флапа крыльями
                    // A flap always uses 800, whatever jumpForceCurrent is. A legless winged hero
                    // therefore flaps harder than it jumps (533).
                    PlayerJumpForce(Consts.playerJumpForceMax);
                    currentFlapCount--;
                    soundJump.Play();
                }
            }
        }
    }
    public void PlayerJumpStartCheck() { checkGroundOut = true; }
    public void PlayerJumpStateOut() { isCanJump = true; }
    //Прыжок игрока сила вверх
    void PlayerJumpForce(float current_force = -1) {
        // Vertical speed is zeroed before the impulse. This way each jump or flap gives the same
        // lift, even while the hero is falling.
        objPlayer.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        // -1 is the default marker for "use jumpForceCurrent": 533 without feet, 800 with feet.
        if (current_force == -1) { objPlayer.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, jumpForceCurrent)); }
        else { objPlayer.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, current_force)); }
    }
    void PlayerFlapStateOut() { isCanFlap = true; }
    void PlayerFlapStateOutAnim() { animatorPlayerWings.SetBool("flap_state", false); }

    //Поднятие предмета или использование
    public void PlayerUse() {
        //Перебрать объекты, которых задели
        bool isUsed = false;
        bool isFootsAttached = false;
        // Items are checked in list order. Each branch ends with break, so one press picks up at
        // most one part.
        System.Collections.Generic.List<ItemsCollision> itemsCollisionList = PlayerCollision.GetCollisionList();
        
        for (int i = 0; i < itemsCollisionList.Count; i++) {
            string itemName = itemsCollisionList[i].Name;
            string itemTag = itemsCollisionList[i].Tag;
            GameObject obj = GameObject.Find(itemName);

            // A body can only be attached to a bare head. Every other part below needs the trunk,
            // and tools need hands.
            if (itemTag == "Item1" && !partsBody.Trunk) { //Подбор туловища
                PlayerCollision.RemoveItemCollisionToList(itemName);
                // The 0.3 unit lift stops the larger body collider from starting inside the
                // ground. The same lift is used for feet.
                objPlayer.transform.localPosition = new Vector3(objPlayer.transform.localPosition.x, objPlayer.transform.localPosition.y + 0.3f, objPlayer.transform.localPosition.z); //Для создания эффекта прыжка вверх при подборе
                AddPartBody(itemName, part_body);
                partsBody.Trunk = true;
                pnlHint.Done("HINT_GET_ITEM_1", null, obj, false);
                animatorPlayerHead.SetBool("player_head_static", false);
                CheckTutorialEvent(2, "dev_get_body", "Tutorial Get Body");
                gameController.GetComponent<GameController>().QuestChangeProgress("collect_body");
                isUsed = true;
                break;
            } else if (partsBody.Trunk && !partsBody.Hands && itemTag == "Item2") { //Подбор рук
                PlayerCollision.RemoveItemCollisionToList(itemName);
                AddPartBody(itemName, part_body_hand_1);
                AddPartBody(itemName, part_body_hand_2);
                partsBody.Hands = true;
                pnlHint.Done("HINT_GET_ITEM_2", null, obj, false);
                CheckTutorialEvent(4, "dev_get_hands", "Tutorial Get Hands");
                gameController.GetComponent<GameController>().QuestChangeProgress("collect_hands");
                isUsed = true;
                break;
            } else if (partsBody.Trunk && !partsBody.Foots && itemTag == "Item3") { //Подбор ног
                PlayerCollision.RemoveItemCollisionToList(itemName);
                objPlayer.transform.localPosition = new Vector3(objPlayer.transform.localPosition.x, objPlayer.transform.localPosition.y + 0.3f, objPlayer.transform.localPosition.z); //Для создания эффекта прыжка вверх при подборе
                AddPartBody(itemName, part_body_foot_1);
                AddPartBody(itemName, part_body_foot_2);
                // With feet the jump force rises from 533 to 800. PripertyReset and
                // PripertyOnePartRemove set it back to 533.
                jumpForceCurrent = Consts.playerJumpForceMax;
                partsBody.Foots = true;
                pnlHint.Done("HINT_GET_ITEM_3", null, obj, false);
                animatorPlayer.SetBool("walk_body", false);
                CheckTutorialEvent(3, "dev_get_legs", "Tutorial Get Legs");
                gameController.GetComponent<GameController>().QuestChangeProgress("collect_foots");
                isUsed = true; isFootsAttached = true;

                break;
            } else if (partsBody.Hands && partsBody.Item != 4 && itemTag == "Item4") { //Подбор лопаты
                PlayerCollision.RemoveItemCollisionToList(itemName);
                AddPartBody(itemName, part_body_hand_2_item);
                // UpdateInventory runs before partsBody.Item is set. The CloneInventary call
                // inside it sees the value the hero held before this pickup.
                UpdateInventory(hand_items_4);
                animatorPlayer.SetBool("walk", false);
                animatorPlayerHands.SetBool("walk_not_item", false);
                pnlHint.Done("HINT_GET_ITEM_4", null, obj, false);
                CheckTutorialEvent(5, "dev_get_shovel", "Tutorial Get Shovel");
                gameController.GetComponent<GameController>().QuestChangeProgress("collect_shovel");
                partsBody.Item = 4;
                isUsed = true;
                break;
            } else if (partsBody.Hands && partsBody.Item != 5 && itemTag == "Item5") { //Подбор кирки
                PlayerCollision.RemoveItemCollisionToList(itemName);
                AddPartBody(itemName, part_body_hand_2_item);
                UpdateInventory(hand_items_5);
                animatorPlayer.SetBool("walk", false);
                animatorPlayerHands.SetBool("walk_not_item", false);
                pnlHint.Done("HINT_GET_ITEM_5", null, obj, false);
                gameController.GetComponent<GameController>().QuestChangeProgress("collect_pick");
                partsBody.Item = 5;
                isUsed = true;
                break;
            } else if (partsBody.Trunk && !partsBody.Wings && itemTag == "Item6") { //Подбор крыльев
                PlayerCollision.RemoveItemCollisionToList(itemName);
                AddPartBody(itemName, part_body_wing_1);
                AddPartBody(itemName, part_body_wing_2);
                partsBody.Wings = true;
                pnlHint.Done("HINT_GET_ITEM_6", null, obj, false);
                isUsed = true;
                break;
            }
        }

        //Произошел ли подбор предметов
        if (isUsed) {
            // The steps below depend on partsBody, so they must run after it changes. The collider
            // and the ground check have to match the new shape.
            PlayerCollision.ClearDispersalCounter();
            UpdateCollider(); //Колайдер головы
            UpdateActiveGroundObj(); //Какой объект будет отвечать за проверку стандится ли персонаж
            AudioSource soundGetItemDone = GameObject.Find("aud_get_item").GetComponent<AudioSource>();
            soundGetItemDone.Play();

            //Обновить CheckNotFitFoot только для ног
            if (isFootsAttached) {
                // isFootsAttached is set only by the feet branch. Only attaching feet arms
                // the foot-fit check, which calls FootsNotFit.
                colliderCheckNotFitFoot.SetActive(true);
                colliderCheckNotFitFoot.GetComponent<CheckNotFitFoot>().SetFunc(FootsNotFit);
            }

            InterfaceUpdateButton();
        } else {
            //Если части игрока есть, но предмет подобрать нельзя, то происходит использование
            if (partsBody.Item == 4) { animatorPlayerHands.SetBool("use_item_4", true); } //Use Item 4
            else if (partsBody.Item == 5) { animatorPlayerHands.SetBool("use_item_5", true); } //Use Item 5
        }
    }
    //Ноги собираются, как конструктор только в правильную сторону, в противном случае игрок разбирается и механика повторяется
    void FootsNotFit() {
        // The hero is broken apart when the feet land outside their sockets. Calling
        // PripertyOnePartRemove with -1 takes off the feet first.
        gameController.GetComponent<GameController>().ThrowItems(true, false);
        PripertyOnePartRemove(-1);
        InterfaceUpdateButton();
    }

    //Определить, может ли поднять предмет
    bool CanTakeItem() {
        System.Collections.Generic.List<ItemsCollision> itemsCollisionList = PlayerCollision.GetCollisionList();

        for (int i = 0; i < itemsCollisionList.Count; i++) {
            string itemTag = itemsCollisionList[i].Tag;
            // && binds tighter than ||, so each line is its own condition. This test must match
            // the pickup rules in PlayerUse or the use button disagrees with it.
            if (itemTag == "Item1" && !partsBody.Trunk || partsBody.Trunk && !partsBody.Hands && itemTag == "Item2" || partsBody.Trunk &&  //Туловище
                !partsBody.Foots && itemTag == "Item3" || partsBody.Hands && partsBody.Item == 0 && (itemTag == "Item4" || itemTag == "Item5") || partsBody.Trunk && !partsBody.Wings && itemTag == "Item6") { return true; } //Что-то из вещей -  4 - лопата или 5 - кирка
        }

        return false;
    }

    //Переместить игрока в сторону
    void PlayerMove(float direction) {
        if (animatorPlayer.gameObject.activeInHierarchy) {
            // Horizontal speed is 6.5 per unit of direction, for example -1 gives -6.5. Vertical
            // speed is kept so gravity and jumps are not cut.
            objPlayer.GetComponent<Rigidbody2D>().velocity = new Vector2(direction * Consts.playerMaxSpeed, objPlayer.GetComponent<Rigidbody2D>().velocity.y);
            bool isMoving = false;
            
            if (IsGrounded() && Mathf.Abs(direction) > 0) { isMoving = true; }
            if (partsBody.Foots) { 
                // The jump animation ends only once the hero stops rising (y velocity <= 0) after
                // PlayerJumpStartCheck armed it.
                if (checkGroundOut) { if (objPlayer.GetComponent<Rigidbody2D>().velocity.y <= 0) { animatorPlayer.SetBool("jump_state", false); } }
                animatorPlayer.SetBool("walk", isMoving);
            } else if (partsBody.Trunk) { animatorPlayer.SetBool("walk_body", isMoving); }
            if (partsBody.Hands && partsBody.Item == 0 && animatorPlayerHands.gameObject.activeInHierarchy) { animatorPlayerHands.SetBool("walk_not_item", isMoving); }

            if (isFaceRight && direction < 0) { Flip(); }
            else if (!isFaceRight && direction > 0) { Flip(); }

            if (isMoving) { CheckFirstMove(); }
        }
    }
    //Перевернуться объекту
    void Flip() {
        isFaceRight = !isFaceRight;
        Vector3 playerScale = objPlayer.transform.localScale;
        // Facing is flipped by mirroring the x scale. isFaceRight must flip together with it, or
        // directions invert.
        playerScale.x *= -1;
        objPlayer.transform.localScale = playerScale;
    }
    //Первое движение игрока - показать таймер, который считает время игры
    void CheckFirstMove() {
        // The star timer starts on the first move or jump. It starts only on levels at or above
        // the panel's active level, and only once per scene.
        if (!isFirstMove && currentLevel >= pnlStars.GetLevelActive()) {
            isFirstMove = true;
            pnlStars.SetTimerActive(true);
        }
    }

    //Проверить обучение
    public void CheckTutorialEvent(int number, string name, string name_analytics) {
        // Tutorial steps are recorded on level 1 only, and once per name. The name is stored in
        // global state and in the save before analytics is sent.
        if (currentLevel == 1 && !objGlobal.TutorialIsDone(name)) {
            objGlobal.TutorialAdd(name);
            gameController.GetComponent<GameController>().AddTutorialToSave(name);
            modelAnalytics.SendTutorial(number, name_analytics);
        }
    }


    //Какой объект будет отвечать за проверку стандится ли персонаж
    public void UpdateActiveGroundObj() {
        groundCheckHead.SetActive(false);
        groundCheckTrunk.SetActive(false);
        groundCheckHand.SetActive(false);
        groundCheckFoot.SetActive(false);
        groundCheckHandFoot.SetActive(false);

        // The order of these checks must match IsGrounded. Otherwise the probe that is switched on
        // differs from the probe that is read.
        if (partsBody.Foots && partsBody.Hands) { groundCheckHandFoot.SetActive(true); }
        else if (partsBody.Foots) { groundCheckFoot.SetActive(true); }
        else if (partsBody.Hands) { groundCheckHand.SetActive(true); }
        else if (partsBody.Trunk) { groundCheckTrunk.SetActive(true); }
        else { groundCheckHead.SetActive(true); }
    }
    bool IsGrounded() {
        if (partsBody.Foots && partsBody.Hands) { return groundCheckHandFoot.GetComponent<CheckGround>().IsGrounded();
        } else if (partsBody.Foots) { return groundCheckFoot.GetComponent<CheckGround>().IsGrounded(); }
        else if (partsBody.Hands) { return groundCheckHand.GetComponent<CheckGround>().IsGrounded(); }
        else if (partsBody.Trunk) { return groundCheckTrunk.GetComponent<CheckGround>().IsGrounded(); }
        else { return groundCheckHead.GetComponent<CheckGround>().IsGrounded(); }
    }

    //Добавление части тела
    void AddPartBody(string item_name, GameObject part_body) {
        part_body.SetActive(true);
        GameObject partObjs = GameObject.Find(item_name);
        // The world pickup is destroyed only if an object with that name is still found. The first
        // of a pair destroys it and the second finds nothing.
        if (partObjs) {
            DestroyObject(partObjs);
        }
    }
    //Удаление части тела
    void RemovePartBody(GameObject part_body) {
        part_body.SetActive(false);
    }

    //Сбросить тело игрока к первоначальному состоянию
    public void PripertyReset() {
        // 533 is the jump force without feet.
        jumpForceCurrent = Consts.playerJumpForceHead; //Сила прыжка
        partsBody.Trunk = false;
        partsBody.Hands = false;
        partsBody.Foots = false;
        partsBody.Wings = false;
        partsBody.Item = 0;

        UpdateActiveGroundObj();
        UpdateInventory(null);

        RemovePartBody(part_body);
        RemovePartBody(part_body_hand_1);
        RemovePartBody(part_body_hand_2);
        RemovePartBody(part_body_foot_1);
        RemovePartBody(part_body_foot_2);
        RemovePartBody(part_body_hand_2_item);
        RemovePartBody(part_body_wing_1);
        RemovePartBody(part_body_wing_2);

        animatorPlayer.SetBool("walk", false);
        animatorPlayer.SetBool("walk_body", false);
        // Parameters are set only while the hands animator is active, since the hand objects may
        // already be turned off.
        if (animatorPlayerHands.isActiveAndEnabled) { animatorPlayerHands.SetBool("walk_not_item", false); }
        if (animatorPlayerHands.isActiveAndEnabled) { animatorPlayerHands.SetBool("use_item_4", false); }
        if (animatorPlayerHands.isActiveAndEnabled) { animatorPlayerHands.SetBool("use_item_5", false); }
        animatorPlayerHead.SetBool("player_head_static", true);

        SetColliderDefault();
    }
    //Удаление только одной из частей тела (-1 все)
    public void PripertyOnePartRemove(int number_part = -1) {
        //Удаление объектов
        if (partsBody.Foots && number_part == -1 || number_part == 3) { //Ноги
            animatorPlayer.SetBool("walk", false);
            partsBody.Foots = false;
            jumpForceCurrent = Consts.playerJumpForceHead; //Сила прыжка
            RemovePartBody(part_body_foot_1);
            RemovePartBody(part_body_foot_2);
        } else if (partsBody.Trunk) {
            if (number_part == -1 || number_part == 1) { //Туловище
                animatorPlayer.SetBool("walk_body", false);
                animatorPlayerHead.SetBool("player_head_static", true);
                // Dropping the trunk with 1 passes each attached part to CloneInventary with its
                // number (2 hands, 3 feet, 6 wings, or the tool) at -5000, -5000.
                if (number_part == 1) { //Если отбрасывается туловище - ко всем частям применяется каско в инвентарь
                    if (partsBody.Hands) { gameController.GetComponent<GameController>().CloneInventary(2, -5000, -5000); partsBody.Hands = false; RemovePartBody(part_body_hand_1); RemovePartBody(part_body_hand_2); } //Руки
                    if (partsBody.Foots) { gameController.GetComponent<GameController>().CloneInventary(3, -5000, -5000); partsBody.Foots = false; RemovePartBody(part_body_foot_1); RemovePartBody(part_body_foot_2); jumpForceCurrent = Consts.playerJumpForceHead; } //Сила прыжка //Ноги
                    if (partsBody.Item != 0) { gameController.GetComponent<GameController>().CloneInventary(partsBody.Item, -5000, -5000); partsBody.Item = 0; RemovePartBody(part_body_hand_2_item); } //Предмет в руке
                    if (partsBody.Wings) { gameController.GetComponent<GameController>().CloneInventary(6, -5000, -5000); partsBody.Wings = false; RemovePartBody(part_body_wing_1); RemovePartBody(part_body_wing_2); } //Крылья
                }
                partsBody.Trunk = false;
                UpdateInventory(null);
                RemovePartBody(part_body);
            }
            if (partsBody.Hands && number_part == -1 || number_part == 2) { //Руки
                // When the hands are dropped with 2, the held tool is passed on first so it is not
                // lost with them.
                if (number_part == 2 && partsBody.Item != 0) { //Если отбрасываются руки - применить левый предмет, что в руках
                    gameController.GetComponent<GameController>().CloneInventary(partsBody.Item, -5000, -5000);
                    RemovePartBody(part_body_hand_2_item);
                    partsBody.Item = 0;
                }
                partsBody.Hands = false;
                RemovePartBody(part_body_hand_1);
                RemovePartBody(part_body_hand_2);
                if (animatorPlayerHands.isActiveAndEnabled) { animatorPlayerHands.SetBool("walk_not_item", false); }
                if (animatorPlayerHands.isActiveAndEnabled) { animatorPlayerHands.SetBool("use_item_4", false); }
                if (animatorPlayerHands.isActiveAndEnabled) { animatorPlayerHands.SetBool("use_item_5", false); }
            }
            if (partsBody.Wings && number_part == -1 || number_part == 6) { //Крылья
                partsBody.Wings = false;
                RemovePartBody(part_body_wing_1);
                RemovePartBody(part_body_wing_2);
            }
            if (partsBody.Item != 0 && number_part == -1 || number_part == 4 || number_part == 5) { //Предмет в руке
                partsBody.Item = 0;
                RemovePartBody(part_body_hand_2_item);
            }
        }

        // The ground check and the collider are refreshed after any removal. Motion is stopped so
        // the smaller shape does not keep the old speed.
        UpdateActiveGroundObj();
        UpdateCollider();
        moveDirection = 0;
        objPlayer.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
    }

    //Удаление объекта - предмета в руке игрока
    public void UpdateInventory(GameObject hand_items) {
        //Удалить все дочерние объекты от рук
        Transform[] childTransforms = part_body_hand_2_item.GetComponentsInChildren<Transform>(true);
        // GetComponentsInChildren includes the root itself. The name test keeps the holder and
        // destroys only the held objects.
        for ( int i = 0; i < childTransforms.Length; ++i ) {
            if (childTransforms[i].gameObject.name != part_body_hand_2_item.name) {
                Destroy(childTransforms[i].gameObject);
            }
        }

        // null only clears the hand. It is used on reset and when the trunk is lost.
        if (hand_items == null) { return; } //Если обновление инвенторя не требуется

        GameObject objInstance = Instantiate<GameObject>(hand_items); //Создание игрового объекта, который всегда в руки игрока
        //Установить родительский объект
        objInstance.transform.parent = part_body_hand_2_item.transform;

        //Установить позицию
        objInstance.transform.localPosition = hand_items.transform.localPosition;
        // The template's local transform is copied after parenting, so the tool sits in the hand
        // the way the template was laid out.
        objInstance.transform.localRotation = hand_items.transform.localRotation;
        objInstance.transform.localScale = hand_items.transform.localScale;
        objInstance.name = hand_items.name;

        gameController.GetComponent<GameController>().CloneInventary(partsBody.Item, -5000, -5000); //Применить инвентарь
    }

    //Получить список разрешенных частей игрока
    public PresencePartsBody GetAllowed() {
        return partsBody;
    }

    //Обновление состояния кнопок
    public void InterfaceUpdateButton() {
        //Можно поднять что-то?
        bool button_user_active = CanTakeItem() || partsBody.Item != 0;
        //Кнопка взять предмет заблокировано
        button_use.GetComponent<Button>().interactable = button_user_active;
        //Показ обучения
        CheckTutorial(button_user_active);
    }

    //Проверка обучения о сломанах кнопках
    void CheckTutorial(bool button_use_active) {
        // The hint tutorial runs on level 2 only. It is tried on each button refresh until
        // hint_free_done is saved as true; the frame gets its click action only when it appears.
        if (currentLevel == 2) {
            bool hint_free_done = modelLevel.GetValue("player_info", "hint_free_done", false);
            if (!hint_free_done) {
                RectTransform rtHint = pnlHint.GetComponent<RectTransform>();

                if (dlgTutorial.Show("hint_free", new Vector2(0, 0), new Vector2(600, 255),
                    new Vector2(rtHint.position.x, rtHint.position.y), new Vector2(rtHint.sizeDelta.x, rtHint.sizeDelta.y),
                    TutorialForRetry)) {
                    dlgTutorial.SetActiveFullScreenClk(false);
                    dlgTutorial.AddFuncOnClickFrame(pnlHint.GetComponent<PanelHint>().TryShowCurrent);
                }
            }
        }
    }

    //Обучение кнопки ретрай
    void TutorialForRetry() {
        RectTransform rtButtonRetry = GameObject.Find("obj_canvas_button_retry").GetComponent<RectTransform>();
        dlgTutorial.Show("button_retry", new Vector2(0, 0), new Vector2(600, 255),
            new Vector2(rtButtonRetry.position.x, rtButtonRetry.position.y), new Vector2(rtButtonRetry.sizeDelta.x, rtButtonRetry.sizeDelta.y), null);
    }


    //Задать колайдер игрока по умолчанию - только голова
    public void SetColliderDefault() {
        colliderHead.SetActive(true);
        colliderHeadBody.SetActive(false);
        colliderHeadBodyHand.SetActive(false);
        colliderHeadBodyFoot.SetActive(false);
        colliderHeadBodyHandFoot.SetActive(false);
    }
    //Обновить colliderHead
    void UpdateCollider() {
        
        // Exactly one body collider is active at a time. Every collider is turned off first, then
        // the one matching the parts is turned on.
        colliderHead.SetActive(false);
        colliderHeadBody.SetActive(false);
        colliderHeadBodyHand.SetActive(false);
        colliderHeadBodyFoot.SetActive(false);
        colliderHeadBodyHandFoot.SetActive(false);

        if (partsBody.Trunk) {
            if (partsBody.Hands && partsBody.Foots) { colliderHeadBodyHandFoot.SetActive(true); }
            else if (partsBody.Hands) { colliderHeadBodyHand.SetActive(true); }
            else if (partsBody.Foots) { colliderHeadBodyFoot.SetActive(true); }
            else { colliderHeadBody.SetActive(true); }
        } else { colliderHead.SetActive(true); }
    }

    //При сворачивании приложения остановить движение игрока
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            // Releasing side movement on pause keeps the hero from walking on when the app resumes
            // with the button no longer held.
            PlayerSideUp();
        } else {}
    }
}
