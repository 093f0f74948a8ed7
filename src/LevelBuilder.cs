using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelBuilder : MonoBehaviour {
    /// <summary>
    /// Number of generation steps Init runs for a new level.
    /// </summary>
    private const int maxActivePlatforms = 50;
    /// <summary>
    /// Each new piece sits this far above the previous one.
    /// </summary>
    private const float platformHeightGap = 1.5f;
    /// <summary>
    /// Set in Awake; null before that, and the last instance to wake wins.
    /// </summary>
    public static LevelBuilder Instance; // некий Singletone для доступа к этому скрипту
    public Transform platformParentRoot; // группировка родтельских объектов для платформ
    public Transform switcherParentRoot; // группировка родтельских объектов для свитчеров
    [NonSerialized]
    public float angleGap = 60f; // угол для смещения платформ   
    /// <summary>
    /// Ordered bottom to top: First is the oldest and lowest, Last the newest.
    /// </summary>
    public LinkedList<Platform> activePlatforms = new LinkedList<Platform>(); // список платформ
    public LinkedList<Switcher> activeSwitchers = new LinkedList<Switcher>(); // список свитчеров (не используется)
    private Enums.PlatformDirection defaultDirection = Enums.PlatformDirection.Right; // направление платформ по умолчанию
    private Enums.PlatformDirection currentDirection = Enums.PlatformDirection.Right; // направление текущей платформы в параметр записывается направление
    private int platformScoreCounter; // счетчик очков за сбежанные платформы
    private int platformCounter; // счетчик платформ
    private int genMortalPartSwitcherCount = 1; // какое количество свитчеров необходимо сделать без явного учасия смертельой платформы
    private Vector3 posVector3; // позиция объекта который надо создать и отмасштабировать 
    private Vector3 angleVector3; // угол который надо присвоить объекту 

    private int downBoardOverPlayer = 30; // количество плафторм под которыми что бы удалить одну платформу под игроком
    private int upBoardOverPlayer = 25; // количество плафторм над игроком, что бы добавить одну платформу над игроком
    private int countOnChagablePlatform = 18; // ограничение у скольки платформ должны быть свойства платформы над игроком и платформы ниже игрока
    private int dir; // для указания направления платформы увеличение/уменьшение угла
    private Switcher switcher;
    private Platform platformToSpawn; // платформа которую поставят на сцену
    private int platformsCounter = 0; // количество поставленных платформ

    /// <summary>
    /// Setting clamped to 6..20; for example 3 becomes 6 and 40 becomes 20.
    /// </summary>
    private int maxPlatformsOfOneDirection { // содержит максимальное количество платформ которое может идти в одном направлении (максимальная длина пути до следующего свитчера)
        get {
            return Mathf.Clamp(SettingsManager.Instance.coutOfPlatformsBeetweenTwoSwitcher, 6, 20);
        }
    }

    private int maxPlatformsToAddInTop { // максимальное количество платформ которых может быть добавлено над игроком (в нынешней модели соответствует максимальной длине пути 1-к-1)
        get {
            return maxPlatformsOfOneDirection;
        }
    }

    private int probabilityMortalPart { // возвращает комфигурацию которая выставлена в настройках (вероятность смертельной платформы) 
        get { return SettingsManager.Instance.probMortalPart; }
    }

    public int PlatformCounter { // возвращает значение счетчика платформ, пока не используется.
        get { return platformCounter; }
    }

    private void Awake() {
        Instance = this;
    }

    //логика процедурной генерации платформ 
    private void GeneratePlatforms(int count) {
        for (int i = 0; i < count; i++) {
            ScenarioComponent tmpScenarioComponent = GetNextPlatformType(); //получаем информацию о том какую платформу надо сгенерировать следующей
            if (tmpScenarioComponent.PlatformType == Enums.PlatformType.Switcher) { // если это свитчер то (-есть надо сделать изменение направления движения сзади ставим реверс) 
                // Flipped before SpawnSwitcher, so the switcher and every piece after it get the
                // new direction.
                currentDirection = currentDirection == Enums.PlatformDirection.Right ? Enums.PlatformDirection.Left : Enums.PlatformDirection.Right; //меняем направление генерации платформ
                SpawnSwitcher(tmpScenarioComponent, currentDirection); // вызываем метод установки свитчера
                genMortalPartSwitcherCount++; // счетчик свитчеров
                platformCounter++; // просто инкрементится счетчик платформ. Нигде дальше не используется
            } else if (tmpScenarioComponent.PlatformType == Enums.PlatformType.Attacker) { // если это атакующая платформа то проверяем условия ее установки
                if (ExecuteUseAttackerPlatform()) { // проверка на возможность спавнить атакующую платформу (должна быть зеленая и того же направления и не быть рядом с свитчером) 
                    InitilizeCoupleOfAttackerPlatform(SpawnPlatform(tmpScenarioComponent)); //необходимо установить для пары этой платформы соответствующую зеленую платформу.
                } else {
                    // The fallback keeps the step's coins, wake-up probability and delay; only the
                    // type changes.
                    SpawnPlatform(new ScenarioComponent(Enums.PlatformType.TIMED, tmpScenarioComponent.CoinsType, tmpScenarioComponent.WakeUpProbability, tmpScenarioComponent.TimedPlatformDelay)); // спавним зеленую платформу которая не атакующая, если не удовлетворены условия 
                }
            } else if (activePlatforms != null && activePlatforms.Last != null && activePlatforms.Last.Value.platformType == Enums.PlatformType.MORTAL) { // если последняя в списке платформа является смертельной то
                if (tmpScenarioComponent.PlatformType == Enums.PlatformType.EMPTY) { // проверяем: если это пустая платформа то вместо ее делем зеленую платформу
                    SpawnPlatform(new ScenarioComponent(Enums.PlatformType.TIMED, tmpScenarioComponent.CoinsType, tmpScenarioComponent.WakeUpProbability, tmpScenarioComponent.TimedPlatformDelay));
                } else { // просто спавним что вернул метод GetNextPlatformType
                    SpawnPlatform(tmpScenarioComponent);
                }
            }else { // по дефолту спавним что вернул метод GetNextPlatformType
                SpawnPlatform(tmpScenarioComponent);
            }
        }
    }

    private Platform SpawnPlatform(Enums.PlatformType platformType) { // спавн платформы по указаному ее типу
        return SpawnPlatform(new ScenarioComponent(platformType));
    }

    private Platform SpawnPlatform(ScenarioComponent scenarioComponent) { // спавн платформы по сценарию
        PlatformManager.Instance.lastSpawnedPlatform = scenarioComponent.PlatformType; // сохраняем тип последней поставленной платформы
        platformsCounter++; // количество преставленных платформ
        platformCounter++; // количество платфом
        return SpawnPlatform(scenarioComponent, currentDirection); // спавн платформа с учетом ее направления
    }

    //проверка на возможность спавнить атакующую платформу (должна быть зеленая и того же направления и не быть рядом с свитчером) 
    private bool ExecuteUseAttackerPlatform()
    {
        // 6 entries back is one full turn below the spot the new platform will take.
        Platform backPlatform = GetBackPlatformBy((int)(360f / angleGap));
        if(backPlatform != null && backPlatform.platformType == Enums.PlatformType.TIMED && backPlatform.platformDirection == currentDirection && backPlatform.switcher == null) {
            return true;
        }
        return false;
    }

    private void InitilizeCoupleOfAttackerPlatform(Platform attackerPlatform)
    {
        if (attackerPlatform.platformType == Enums.PlatformType.Attacker) { // подраумевается, что атакующая платформа задается до ее создания, именно в ведущий метод заходит атакующая платформа
            // The attacker is already appended by now, so one extra step back reaches the same
            // TIMED platform that ExecuteUseAttackerPlatform checked.
            Platform platFromBackGameObject = GetBackPlatformBy((int)(360f / angleGap) + 1);
            if (platFromBackGameObject != null && platFromBackGameObject is TimedPlatform && attackerPlatform as AttackerPlatform) {
                (platFromBackGameObject as TimedPlatform).SetPlatformPartForAttackerPlatform(attackerPlatform as AttackerPlatform); // Даём зеленой части знать о том, атакующей платформе 
                (attackerPlatform as AttackerPlatform).SetPlatformForAttacker(platFromBackGameObject); // И даем атакующей платформе установленную зеленую платформу
            }
        } else {
            throw new Exception("platform is not atttacker. Error 16");
        }
    }

    /// <summary>
    /// backIndex 1 is the last entry and 2 the one before it. Returns null when Count is not above
    /// backIndex. Copies the whole list on every call.
    /// </summary>
    private Platform GetBackPlatformBy(int backIndex) // получить платформу которая встала раньше n-е количетсво раз 
    {
        if (activePlatforms.Count == 0 || activePlatforms.Count - backIndex <= 0) {
            return null;
        }
        var arrNeed = activePlatforms.ToList();

        return arrNeed[activePlatforms.Count - backIndex];
    }

    private ScenarioComponent GetNextPlatformType() { // получить сценарий для следующей платформы заданный в Scenario controller
        ScenarioComponent scenarioComponent = ScenarioController.Instance.GetNextComponent();

        if (scenarioComponent.PlatformType == Enums.PlatformType.EMPTY && genMortalPartSwitcherCount < 0) { // если сценарий задает создание пустой платформы и счетчик свитчеров отрицательный, то берём платформу для начала игры
            return new ScenarioComponent(PlatformManager.Instance.GetTimedOfMortalForStartGame(), Enums.CoinsType.none, SettingsManager.Instance.WakeUpProbability);
        }
        return scenarioComponent;
    }

    public void SpawnSwitcher(ScenarioComponent scenarioComponent, Enums.PlatformDirection direction) {
        // Uses the opposite sign mapping to SpawnPlatform. The direction has already been flipped,
        // so a new Left gives -1, the same turn a Right platform takes. The switcher therefore
        // continues the old rotation.
        dir = direction == Enums.PlatformDirection.Left ? -1 : 1; // угол свитчера продолжает смещение предыдущего направления
        switcher = direction == Enums.PlatformDirection.Right ? PlatformsPool.Instance.GetRightSwitcherPlatform() : PlatformsPool.Instance.GetLeftSwitcherPlatform(); // брать новый свитчер по указанному направлению (всегда есть два новых свича: указываем тот какой нам надо)
        switcher.Init(scenarioComponent, ref platformScoreCounter); // иницилизируем свитчер (сценарий, ссылку на счетчик очков)
        switcher.gameObject.SetActive(true); // включить объект на сцене 
        // перевод локальных координат в мировые (удобный способ через мировое пространство задавать смещение платформ)
        posVector3 = Vector3.zero; // обнуление устaновки позиции объекта на сцене
        angleVector3 = Vector3.zero; // обнуление установки угла объекта на сцене
        // The first piece of a level goes at the origin with no rotation. Later pieces rise by
        // platformHeightGap and turn by dir * angleGap from the last entry.
        if (activePlatforms.Count > 0) {
            posVector3 = activePlatforms.Last.Value.transform.position; // получение последней своблодной позиции для ставления объекта на сцене 
            posVector3.y += platformHeightGap; // смещение объекта по Y на platformHeightGap
            angleVector3 = activePlatforms.Last.Value.transform.eulerAngles;
            angleVector3.y += dir * angleGap;
        }
        // конец / перевод локальных координат в мировые (удобный способ через мировое пространство задавать смещение платформ)
        switcher.transform.parent = switcherParentRoot; // куда будет входить создаваемый объект в иерархии
        switcher.transform.eulerAngles = angleVector3; // устанавливаем угол для объекта на сцене
        switcher.transform.position = posVector3; // устанавливаем позицию объекта на сцене
        switcher.startPlatform.gameObject.SetActive(true); // включить объект на сцене
        switcher.endPlatform.gameObject.SetActive(true); // включить объект на сцене
        // Start goes in before end, so back indexing and removal count a switcher as two
        // platforms.
        activePlatforms.AddLast(switcher.startPlatform); // добавляем первую платформу свитчера в список активных платформ
        activePlatforms.AddLast(switcher.endPlatform); // добавляем вторую платформу свитчера в список активных платформ
    }

    private Platform SpawnPlatform(ScenarioComponent scenarioComponent, Enums.PlatformDirection direction) { // Функция втавки платформ совпадает с функцией spawnSwitcher
        // Right gives -1, so successive Right platforms turn 0, -60, -120 degrees.
        dir = direction == Enums.PlatformDirection.Right ? -1 : 1; // dir = -1 тоесть уменьшает угол -60, 1 = +60
        platformToSpawn = PlatformsPool.Instance.GetPlatformBy(scenarioComponent.PlatformType, direction); // брать новую платформу по указанному типу и направлению из пула
        platformToSpawn.gameObject.SetActive(true);  // включить объект на сцене 
        platformToSpawn.Init(scenarioComponent); // иницилизировать платформу
        // Incremented before CheckBestScoreObject, so the best-score check sees this platform's
        // own count.
        platformScoreCounter++; // + очко за поставленную платформу
        CheckBestScoreObject(platformToSpawn); // для обозначения лучшей платформы если она суспешно создана 

        // перевод локальных координат в мировые (удобный способ через мировое пространство задавать смещение платформ)
        posVector3 = Vector3.zero; // обнуление устaновки позиции объекта на сцене
        angleVector3 = Vector3.zero; // обнуление установки угла объекта на сцене
        if (activePlatforms.Count > 0) {
            posVector3 = activePlatforms.Last.Value.transform.position; // получение последней своблодной позиции для ставления объекта на сцене 
            posVector3.y += platformHeightGap; // смещение объекта по Y на platformHeightGap
            angleVector3 = activePlatforms.Last.Value.transform.eulerAngles;
            angleVector3.y += dir * angleGap;
        }
        // конец / перевод локальных координат в мировые (удобный способ через мировое пространство задавать смещение платформ)
        platformToSpawn.transform.parent = platformParentRoot; // куда будет входить создаваемый объект в иерархии
        platformToSpawn.transform.eulerAngles = angleVector3;  // устанавливаем угол для объекта на сцене
        platformToSpawn.transform.position = posVector3; // устанавливаем позицию объекта на сцене
        
       
        //меняем местоположения зеленым платформам для смены направления 
        Vector3 posPlatformPart = platformToSpawn.midPointTransform.localPosition;        
        // Right puts the mid point at +|x| and Left at -|x|, the same rule GetNewTimedPlatform
        // uses.
        platformToSpawn.midPointTransform.localPosition = new Vector3(-dir * Mathf.Abs(posPlatformPart.x), posPlatformPart.y, posPlatformPart.z);
        platformToSpawn.platformDirection = direction;
        
        //перед пустой или смертельной платформой предыдущей платформе добавляем подсказку двойного нажатия, иначе убираем её
        if (platformToSpawn is EmptyPlatform || platformToSpawn is MortalPlatfrom) {
            HintObject hint = activePlatforms.Last.Value.gameObject.AddComponent<HintObject>();
            hint.HintType = Enums.HintType.doubleTap;
            activePlatforms.Last.Value.gameObject.GetComponent<Platform>().additionalHintObject = hint;
        } else if (activePlatforms.Count > 0 && activePlatforms.Last.Value.gameObject.GetComponent<Platform>().additionalHintObject != null && activePlatforms.Last.Value.gameObject.GetComponent<Platform>().additionalHintObject.HintType == Enums.HintType.doubleTap) {
            GameObject.Destroy(activePlatforms.Last.Value.gameObject.GetComponent<Platform>().additionalHintObject);
        }
        
        // platformNameIndex is never reset in Init, so numbering continues across levels.
        platformToSpawn.gameObject.name += "  " + platformNameIndex;
        platformNameIndex++;

        activePlatforms.AddLast(platformToSpawn); // добавляем платформу в список активных платформ

       
        //Сработка каждого раза когда спавниться новая платформа
        PreActivateWakeUpLogic();
        return platformToSpawn; // возвращаем созданную платформу
    }

    private int platformNameIndex;

    //Если три последние платформы TIMED, то средняя из них начинает считать обратно
    private void PreActivateWakeUpLogic() {
        List<Platform> platforms = activePlatforms.ToList();
        int endInd = platforms.Count;
        if (endInd > 3) {
            var currentEnd = platforms[endInd - 1] as TimedPlatform;
            var currentEnd3 = platforms[endInd - 3] as TimedPlatform;
            if (currentEnd && currentEnd3
            && !currentEnd.isPartOfAttacker && !currentEnd.isPlatformSwitcher
            && platforms[endInd - 2] as TimedPlatform && !currentEnd3.isPartOfAttacker && !currentEnd3.isPlatformSwitcher
            && !(platforms[endInd - 2] as TimedPlatform).isPartOfAttacker && !(platforms[endInd - 2] as TimedPlatform).isPlatformSwitcher
            ) {
                (platforms[endInd - 2] as TimedPlatform).PreWakeUpActivated();
            }
        }
    }


    /// <summary>
    /// Removes from both the node's list and activePlatforms. If they are the same list, the second
    /// Remove finds nothing and returns false. A top platform may be added whether or not anything
    /// was removed.
    /// </summary>
    public void RemovePlatformOverPlayer(ref LinkedListNode<Platform> destinationPlatformNode) { // удаляем платформу под игроком при условии, что их больше чем определено в downBoardOverPlayer (переменная определена выше)
        if (PlayerController.Instance.GetCountPlatformUnderPlayer() > downBoardOverPlayer) { // количество платформ под игроком >30, то можно удалить ниже еще одну
             Platform itemNeedRemove = destinationPlatformNode.List.First.Value; // структура LinkedList имеет два свойства для быстрого взятия крайних элементов
             // свитчер удаляется вместе с обеими своими платформами
            if (itemNeedRemove.isPlatformSwitcher) {
                Switcher item = itemNeedRemove.switcher;
                 
                if (item.endPlatform == itemNeedRemove) // Если первый узел это конец свитчера
                {
                     destinationPlatformNode.List.Remove(itemNeedRemove);
                     activePlatforms.Remove(itemNeedRemove);

                    destinationPlatformNode.List.Remove(item.startPlatform);		 	
                    activePlatforms.Remove(item.startPlatform);
                } else if (item.startPlatform == itemNeedRemove) {
                     destinationPlatformNode.List.Remove(itemNeedRemove); // удаляется соответствующая платформа
                    activePlatforms.Remove(itemNeedRemove);

                    destinationPlatformNode.List.Remove(item.endPlatform);
                    activePlatforms.Remove(item.endPlatform);
                }
            } else { 
                destinationPlatformNode.List.Remove(itemNeedRemove);
                 activePlatforms.Remove(itemNeedRemove);
            }

            // Runs after the removal, so the first 18 entries checked are the ones now nearest the
            // bottom.
            ChangeEmptyOnTimed(ref destinationPlatformNode, countOnChagablePlatform);

            GenerateNewPlatformOnTop();

            PlatformsPool.Instance.AddItem<Platform>(itemNeedRemove);// возвращаем удаленную платформу в пул
        } else {
             GenerateNewPlatformOnTop();
        }
    }

    private void GenerateNewPlatformOnTop() {
        // Adds at most one platform per call, and only while 25 or fewer lie above the player.
        if (PlayerController.Instance.GetCountPlatformOverPlayer() <= upBoardOverPlayer) { //если платформ над игроком недостаточно
             GeneratePlatforms(1); // то добавляем ещё одну
        }
    } 
    
	/// <summary>
	/// Acts only when the list holds more than the limit. Every EmptyPlatform among the first
	/// _countOnChagablePlatform entries is then swapped in place for a TIMED one. The loop walks a
	/// copy because node values change during it.
	/// </summary>
	private void ChangeEmptyOnTimed(ref LinkedListNode<Platform> destinationPlatformNode, int _countOnChagablePlatform) {// ограничиваем наличие пустой платформы тех, что находятся над головой и под игроком
		if(destinationPlatformNode.List.Count > _countOnChagablePlatform) {
            List<Platform> arr = new List<Platform>(destinationPlatformNode.List);
            for (int i = 0; i < arr.Count; i++) {//цикл смены пустой платформы на обычную (копия ListNode так как foreach не разрешает изменять)
                if (i < _countOnChagablePlatform && arr[i] is EmptyPlatform) { // если пустая платформа 
					// Find returns the first node holding this platform; its value is replaced, so
					// the list keeps its length and order.
					destinationPlatformNode.List.Find(arr[i]).Value = GetNewTimedPlatform(arr[i]); // то её меняем на зеленую
                }
            }
        }
    }

    /// <summary>
    /// The replacement takes the empty platform's rotation, position and direction, and the empty
    /// platform goes back to the pool.
    /// </summary>
    private Platform GetNewTimedPlatform(Platform emptyPlatform) { // получить новую обычную платформу на сцене и удалить со сцены пустую платформу
        platformToSpawn = PlatformsPool.Instance.GetPlatformBy(Enums.PlatformType.TIMED, emptyPlatform.platformDirection); // берём из пула обычную платформу того же направления
        platformToSpawn.gameObject.SetActive(true); // активируем платформу (виден на сцене)
        platformToSpawn.Init(); // иницилизируем платформу
        
        platformToSpawn.transform.parent = platformParentRoot; // указываем родительский для платформы, все они находятся в общей группе
        //задаем ей угол поворот и смещение
        platformToSpawn.transform.eulerAngles = emptyPlatform.transform.eulerAngles;
        platformToSpawn.transform.position = emptyPlatform.transform.position;

        //если направление изменено то зеленую часть платформы тоже меняем
        Vector3 posPlatformPart = platformToSpawn.midPointTransform.localPosition;
        platformToSpawn.midPointTransform.localPosition = new Vector3((emptyPlatform.platformDirection == Enums.PlatformDirection.Right ? 1 : -1) * Mathf.Abs(posPlatformPart.x), posPlatformPart.y, posPlatformPart.z);
        platformToSpawn.platformDirection = emptyPlatform.platformDirection;
        
        PlatformsPool.Instance.AddItem<Platform>(emptyPlatform); // убираем из сцены пустую платформу потому как теперь на её месте зеленая платформа 

        return platformToSpawn; // возвращаем уже готовую платформу
    }

    private void ClearAllPlatform() { // очистка сцены от платформ
		if (activePlatforms.Count > 0) { 
            for (int i = 0; i < activePlatforms.Count; i++) {
				PlatformsPool.Instance.AddItem<MonoBehaviour>(activePlatforms.ElementAt(i));
            }
        }

        activePlatforms.Clear(); // очищаем лист с платформами
    }

    /// <summary>
    /// Platforms are returned to the pool before GeneratePlatformPool runs. The direction is reset
    /// before generation, so every level starts to the Right.
    /// </summary>
    public void Init() { // инициализируем все необходимые параметры и перегружаем платформы (каждый раз когда идет новый уровень)
        ClearAllPlatform(); // возвращаем все платформы в пул
        platformCounter = 0; // счетчик количества платформ (не используется) обнуляем его для нового уровня
        platformScoreCounter = 0; // счетчик очков обнуляем
        // Reset to 0 here; each switcher step raises it by one.
        genMortalPartSwitcherCount = 0; // счетчик свитчеров обнуляем для нового уровня
        platformsCounter = 0; // счетчик платформ обнуляем, так как переход на новый уровень
        

        activePlatforms.Clear(); // обнуляем список платформ на сцене 

        currentDirection = defaultDirection; // возвращаем направление по умолчанию

        SkinsController.Instance.GeneratePlatformPool();//Генерируем пул платформ 

        // Counts steps, not entries: each switcher step adds two, so the list can exceed 50.
        GeneratePlatforms(maxActivePlatforms); // генерация платформ (логика выше описана)
    }

	void CheckBestScoreObject(Platform targetPlatform) { // проверка на лучшее количество очков
        if (Singleton<ScoreManager>.Instance.InstantiateBestObhect(platformScoreCounter)) {
			targetPlatform.ActivateBestScoreObject();
        }
    }
}
