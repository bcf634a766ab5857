/*
 * Holds the game's UI translations in one shared static table. It maps each source text, as typed
 * into the UI, to its translations. A component reads the text's key once, then picks the list
 * entry at the current language index. TextLangueCheck and TextLangueCheckDropdown both read it
 * this way. Keys are matched exactly and case-sensitively by the default string comparer. This
 * means "Plane Sensitivity" must appear in the UI with that capitalisation. The English entry at
 * index 0 does not have to equal the key: "Movement" shows "Move" in English, and "dfgegseg" is a
 * key no authored text is likely to match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only holds data: it has no instance members, and every caller uses the static field directly.
/// </summary>
public class LangueDictionnary
{ 
    /// <summary>
    /// The collection initializer calls Add for each entry, so a repeated key throws when the type
    /// is first used, and every translation lookup then fails. Each list is read by index, so every
    /// list needs at least as many entries as the highest language index GameManager can hold. With
    /// 7 entries that index is 6; a shorter list throws ArgumentOutOfRangeException for that
    /// language. For example, the key "Quit" with language index 2 yields "Beenden", and with index
    /// 5 it yields "終了する". Keys with TextMeshPro sprite tags must match the raw text, tag included.
    /// Their translations repeat the tag so the button icon still renders in each language.
    /// </summary>
    public static Dictionary<string, List<string>> WordsDictionnary = new Dictionary<string, List<string>>()
    {
        //Must be Unique to the word in English else not possible to retrieve it (2 same words for now : transform)
        // English, French, German, Spanish , Russian, JP,Mandarin

        {"Continue", new List<string>() {"Continue","Continuer","Fortsetzen","Continuar","Продолжить","続ける","继续"}},
        {"Play", new List<string>() {"Play","Jouer","Spielen","Jugar","Играть","プレイ","开始"}},
        {"Level Selection", new List<string>() {"Level Selection","Sélection de niveaux","Level Auswahl","Selección de nivel","Выбор уровня","レベルの選択","等级选择"}},
        {"Party Mode", new List<string>() {"Party Mode","Party Game","Party Mode","Party Game","Режим вечеринки","パーティーモード","派对模式"}},
        {"Skins", new List<string>() {"Skins","Boules","Anpassen","Piel","Кожа","肌","皮肤"}},
        {"Hub World", new List<string>() {"Hub World","Hub","Hub","Hub","Hub","Hub","Hub"}},
        {"Options", new List<string>() {"Options","Options","Optionen","Opciones","Настройки","設定","设置"}},
        {"Credits", new List<string>() {"Credits","Crédits","Mitwirkende","Créditos","Авторы","クレジット","致谢"}},
        {"Quit", new List<string>() {"Quit","Quitter","Beenden","Cerrar","Выход","終了する","退出"}},
        {"Return", new List<string>() {"Return","Retour","Zurück","Volver","Назад","戻る","返回"}},
        {"Controls", new List<string>() {"Controls","Contrôles","Steuerung","Controles","Управление","操作方法","操作模式"}},
        {"Audio", new List<string>() {"Audio","Audio","Audio","Sonido","Звук","サウンド","声音"}},
        {"Video", new List<string>() {"Video","Vidéo","Video","Vídeo","Видео","ビデオクオリティ","视频设置"}},
        {"Main Menu", new List<string>() {"Main Menu","Menu Principal","Hauptmenü","Menú principal","Главное меню","メインメニュー","主界面"}},
        {"Restart", new List<string>() {"Restart","Redémarrer","Reset","Reiniciar","Рестарт","リスタート","重新开始"}},
        {"Retry", new List<string>() {"Retry","Réessayer","Wiederholen","Rever","Повторить","リトライ","重试"}},

        {"Camera Sensitivity", new List<string>() {"Camera Sensitivity","Sensibilité de la caméra","Empfindlichkeit","Sensibilidad de la cámara","Чувствительность","感度","灵敏度"}},
        {"Plane Sensitivity", new List<string>() {"Plane sensitivity","Sensibilité de l'avion","Flugempfindlichkeit","Sensibilidad del avión","Чувствительность самолета","飛行機の感度","飞机敏感度"}},
        {"Vibration", new List<string>() {"Vibration","Vibration","Schütteln","Sacudir","Встряхнуть","シェイク","震动"}},
        {"Swing assist", new List<string>() {"Swing assist","Aide au balancement","Swingassistent","Asistente de swing","Помощь при повороте","スイングアシスト","挥杆辅助"}},
        {"Speedrunner mode", new List<string>() {"Speedrunner mode","Mode Speedrunner","Speedrun-Mode","Modo Speedrunner","Режим Speedrunner","スピードランナーモード","速度模式"}},
        {"Inverted", new List<string>() {"Inverted","Inversé","Invertiert","Invertido","Перевёрнутая","反転","反转"}},
        {"Camera Y Invert(Ball)", new List<string>() {"Camera Y Invert(Ball)","Caméra inversée","Umgekehrte Kamera","Cámara invertida","Обратная камера","逆カメラ","反转相机"}},
        {"Y Invert(Plane)", new List<string>() {"Y Invert(Plane)","Avion Inversé","Flugzeug umgekehrt","Avión Invertido","Самолет инвертирован","飛行機反転","飞机倒置"}},
        {"Plane Control Type", new List<string>() {"Plane Control Type","Type de contrôle de l'avion","Flugzeugsteuerungstyp","Tipo de control del avión","Тип управления самолетом","飛行機制御タイプ","飞机控制类型"}},
        {"Intuitive", new List<string>() {"Intuitive","Intuitif","Intuitiv","Intuitivo","Интуитивный","直感的","直觉的"}},
        {"Realistic", new List<string>() {"Realistic","Réaliste","Realistisch","Realista","Реалистичный","リアル","现实的"}},
        {"Free aim", new List<string>() {"Free aim","Visée libre","Freies Zielen","Puntería Libre","Свободная цель","自由な目標","自由瞄准"}},
        {"Controls template", new List<string>() {"Controls template","Modèles de contrôle","Tastenbelegung","Controles","Управление","操作方法","操作模式"}},
        {"Default", new List<string>() {"Default","Normal","Standard","Normal","По умолчанию","デフォルト","默认"}},

        {"Master Volume", new List<string>() {"Master Volume","Volume Principal","Lautstärke","Volumen","Громкость","ボリューム","音量"}},
        {"SFX Volume", new List<string>() {"SFX Volume","Volume SFX","Soundeffektlautstärke","Volumen de los efectos","Громкость эффектов","SE音量","音效音量"}},
        {"Music Volume", new List<string>() {"Music Volume","Volume Musique","Musiklautstärke","Volumen de la música","Громкость музыки","BGM音量","音乐音量"}},
        {"Ambience Volume", new List<string>() {"Ambience Volume","Volume Ambiant","Umgebungslautstärke","Volumen de ambiente","Громкость окружения","環境音量","环境音量"}},

        {"Quality", new List<string>() {"Quality","Qualité","Qualität","Calidad","Качество","クオリティ","质量"}},
        {"Resolution", new List<string>() {"Resolution","Résolution","Auflösung","Resolución","Разрешение экрана","解像度","解析度"}},
        {"Fullscreen Mode", new List<string>() {"Fullscreen Mode","Mode d'affichage","Vollbild","Pantalla","Экран","ディスプレイ","显示"}},
        {"Screen Mode", new List<string>() {"Screen Mode","Mode d'affichage","Vollbild","Pantalla","Экран","ディスプレイ","显示"}},
        {"VSync", new List<string>() {"VSync","VSync","VSync","V-sync","VSync","垂直同期","垂直同步"}},
        {"Frame Cap (60FPS)", new List<string>() {"Frame Cap (60FPS)","Limite d'image (60FPS)","60FPS","60FPS","60FPS","60FPS","60FPS"}},
        {"Anti Aliasing", new List<string>() {"Anti Aliasing","Anti Aliasing","Antialiasing","Anti-aliasing","Сглаживание","アンチエイリアス","抗锯齿"}},
        {"Texture Quality", new List<string>() {"Texture Quality","Qualité des textures","Texturdetails","Detalles de las texturas","Детализация текстур","テクスチャの詳細","材质细节"}},
        {"Shadow Quality", new List<string>() {"Shadow Quality","Qualité des ombres","Schatten","Sombra","Тени","シャドウ","阴影效果"}},

        {"Potato", new List<string>() {"Potato","Grille-pain","Kartoffel","Patata","Картошка","じゃがいも","土豆"}},
        {"Ultra", new List<string>() {"Ultra","Extrême","Sehr hoch","Ultra","Ультра","ウルトラ","非常高"}},
        {"Fullscreen", new List<string>() {"Fullscreen","Plein écran","Vollbild","Pantalla completa","Во весь экран","フルスクリーン","全屏"}},
        {"Fullscreen Windowed", new List<string>() {"Fullscreen Windowed","Sans bordure","Grenzenlos","Sin bordes","Без границ","ボーダレス","无国界"}},
        {"Borderless", new List<string>() {"Borderless","Sans bordure","Grenzenlos","Sin bordes","Без границ","ボーダレス","无国界"}},
        {"Windowed", new List<string>() {"Windowed","Fenêtré","Fenstermodus","Ventana","Оконный режим","ウィンドウモード","窗口模式"}},
        {"Disabled", new List<string>() {"Disabled","Désactivé","Deaktiviert","Discapaz","Отключено","無効","残障人士"}},
        {"Full Res", new List<string>() {"Full Res","Haut","Hoch","Alta","Высокий","高","高"}},
        {"Half Res", new List<string>() {"Half Res","Moyen","Mittel","Medio","Средний","中","中"}},
        {"Quarter Res", new List<string>() {"Quarter Res","Bas","Niedrig","Baja","Низкий","低","低"}},
        {"Low", new List<string>() {"Low","Bas","Niedrig","Baja","Низкий","低","低"}},
        {"Medium", new List<string>() {"Medium","Moyen","Mittel","Medio","Средний","中","中"}},
        {"High", new List<string>() {"High","Élevé","Hoch","Alta","Высокий","高","高"}},
        {"Very High", new List<string>() {"Very High","Très élevé","Sehr hoch","Muy alta","Очень высокое","最高","非常高"}},

        {"Language", new List<string>() {"Language","Langue","Sprache","Idioma","Язык","言語","语言"}},
        {"Race", new List<string>() {"Race","Course","Rase","Correr","Гнать","競争する","竞赛"}},
        {"Survival", new List<string>() {"Survival","Survie","überleben","Supervivencia","Выживание","サバイバル","生存"}},
        {"Mixed", new List<string>() {"Mixed","Mélangé","Gemischt","Mezclado","Смешанный","混合","混合的"}},

        {"Press Jump button", new List<string>() {"Press Jump button","Appuyez sur Sauter","Drücke Springen um fortzufahren","Presione el botón Saltar","Нажмите кнопку прыжка","ジャンプボタンを押す","按下跳转按钮"}},
        {"Level Completed", new List<string>() {"Level Completed","Niveau Terminé","Level Abgeschlossen","Nivel Completado","Уровень пройден","レベル完了","等级完成"}},
        {"Rounds", new List<string>() {"Rounds","Manches","Runde","Rondas","Раунд","ラウンド","回合"}},

        {"Jump/Boost", new List<string>() {"Jump/Boost","Saut","Springen","Saltar","Прыгать","ジャンプする","跳"}},
        {"Switch Skin", new List<string>() {"Switch Skin","Changer de boule","Haut","Piel","Кожа","肌","皮肤"}},
        {"Move", new List<string>() {"Move","Bouger","Bewegung","Moverse","Переехать","移動","移动"}},
        {"Tongue", new List<string>() {"Tongue","Langue","Zunge","Lengua","Язык","舌","舌"}},
        {"Camera", new List<string>() {"Camera","Caméra","Kamera","Cámara","Камера","カメラ","摄影机"}},
        {"Camera Inverted", new List<string>() {"Camera Inverted","Caméra inversée","Kamera invertiert","Cámara Invertida","Перевернутая камера","倒立カメラ","倒置相机"}},

        {"Press Jump to join", new List<string>() {"Press Jump to join","Appuyer sur Saut","Drücken Sie Springen","Presione Saltar","Нажмите прыжок","ジャンプを押して参加します","按下跳转即可加入"}},
        {"+2 players needed", new List<string>() {"+2 players needed","+2 joueurs nécessaires","+2 Spieler benötigt","+2 jugadoras necesarias","+2 игрока необходимо","+2人のプレイヤーが必要","需要+2位玩家"}},

        {"Reset Progress", new List<string>() {"Reset Progress","Réinitialiser progression","Spielstand zurücksetzen","Borrar los datos","Сбросить прогресс","進行状況のリセット","重置进度"}},
        {"Camera assist", new List<string>() {"Camera assist","Aide caméra","Kameraassistent","Asistente de Cámara","камера помощь","カメラアシスト","摄影辅助"}},

        {"Chapters", new List<string>() {"Chapters","Chapitres","Kapitel","Capítulos","Главы","チャプター","章节"}},
        {"Messages", new List<string>() {"Messages","Messages","Mitteilungen","Mensajes","Сообщения","メッセージ","消息"}},
        {"Keep Playing", new List<string>() {"Keep Playing","Continuer à jouer","Spielen","Jugar","Играть","プレイ","开始"}},

        {"Write your message, it will be seen by others", new List<string>() {"Write your message, it will be seen by others","Écris ton message","Schreiben Sie Ihre Nachricht","Escribe tu mensaje","Напишите ваше сообщение","メッセージを書いてください","写下你的消息"}},
        
        {"Use Shift Key to Transform", new List<string>() {"Use Shift Key to Transform","Utilisez la touche Shift pour vous transformer","Verwenden Sie zum Transformieren die Shift-Key","Utiliza la tecla Shift para transformar","Используйте клавишу Shift для преобразования","プレイヤーを変換するにはShiftキーを使用します","使用Shift键进行转换"}},
        {"Press <sprite name=LeftButtonPress> to Transform", new List<string>() {"Press <sprite name=LeftButtonPress> to Transform","Utilise <sprite name=LeftButtonPress> pour te transformer","Verwenden Sie zum Transformieren <sprite name=LeftButtonPress>","Utiliza <sprite name=LeftButtonPress> para transformar","Используйте <sprite name=LeftButtonPress> для преобразования","<sprite name=LeftButtonPress> でプレイヤーを変身させます","使用 <sprite name=LeftButtonPress> 键进行转换"}},

        {"Layout", new List<string>() {"Layout","Type de clavier","Tastaturlayout","Teclado","Клавиатура","キーボード","键盘"}},
        {"Input", new List<string>() {"Input","Contrôles","Steuerung","Controles","Управление","操作方法","操作模式"}},

        {"Press Space to Jump", new List<string>() {"Press Space to Jump","Appuies sur Espace pour sauter","Drücken Sie die Leertaste, um zu springen","Presiona Espacio para saltar","Нажмите пробел, чтобы прыгнуть","ジャンプするにはスペースキーを押してください","按空格键跳跃"}},
        {"Press <sprite name=BottomButtonPress> to Jump", new List<string>() {"Press <sprite name=BottomButtonPress> to Jump","Appuie sur <sprite name=BottomButtonPress> pour sauter","Drücken Sie <sprite name=BottomButtonPress> um zu springen","Presiona <sprite name=BottomButtonPress> para saltar","Нажмите <sprite name=BottomButtonPress> чтобы прыгнуть","<sprite name=BottomButtonPress> を押すとジャンプします","按 <sprite name=BottomButtonPress> 跳跃"}},

        {"Move the mouse to rotate the camera", new List<string>() {"Move the mouse to rotate the camera","Déplacez la souris pour faire pivoter la caméra","Bewegen Sie die Maus, um die Kamera zu drehen","Mueva el ratón para rotar la cámara","Переместите мышь, чтобы повернуть камеру","マウスを移動してカメラを回転させます","移动鼠标以旋转摄像机"}},
        {"Move the right stick to rotate the camera", new List<string>() {"Move the right stick to rotate the camera","Déplacez le stick droit pour faire pivoter la caméra","Bewegen Sie den rechten Stick, um die Kamera zu drehen","Mueva el stick derecho para rotar la cámara","Переместите правый джойстик, чтобы повернуть камеру","右スティックを動かしてカメラを回転させます","移动右摇杆以旋转摄像机"}},

        {"Movement", new List<string>() {"Move","Mouvement","Bewegung","Moverse","Переехать","移動","移动"}},
        {"Glide", new List<string>() {"Glide","Planer","Schweben","Planeo","Скольжение","グライド","滑行"}},
        {"Dive", new List<string>() {"Dive","Plonger","Tauchen","Zambullir","Погружение","ダイブ","潜水"}},
        {"Transform", new List<string>() {"Transform","Transformer","Transformieren","Transformar","Преобразовать","変形","转换"}},
        {"dfgegseg", new List<string>() {"Transform","Transformer","Transformieren","Transformar","Преобразовать","日本語","简体中文"}},
        {"Reset Level", new List<string>() {"Reset Level","Réinitialiser","Zurücksetzen","Reiniciar","Перезагрузить","リセット","重置"}},
    };
}
