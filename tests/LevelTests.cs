/*
 * xUnit facts for moving through levels: the tutorial's rooms and its way to level 0, one-node
 * moves, walls, doors, the minimap and the full map, and the level generator itself. The first two
 * drive a GameRun with key presses and check positions in multiples of 1.6 units, the size of a
 * node. The third calls LevelGenerator.GenerateLevel directly for 30 seeds on each level without a
 * boss, then walks the doors breadth-first to prove that every room is reached and that every door
 * leads to a room.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void TutorialLeadsThroughFiveRoomsAndTheLyreLockToCharonAndLevelZero()
    {
        using var run = new GameRun();
        run.NewGame();
        GameManager gm = GameManager.Instance;
        // The tutorial is level -1 and has exactly five rooms.
        Assert.Equal(-1, gm.m_level);
        Assert.Equal(5, gm.m_levelRooms.Count);
        // Three rooms up (nine steps a room from door to door), into the room of the placeholder enemy.
        run.Walk(KeyCode.UpArrow, 5 + 9 * 2);
        Assert.Same(gm.m_levelRooms[new Vector2Int(0, 1)], gm.m_currentRoom);
        Assert.Single(gm.m_currentRoom.m_enemiesObjects);
        // Its door stays shut: Orpheus stops under it.
        run.Walk(KeyCode.UpArrow, 10);
        GameRun.Near(new Vector2(0, 37 * 1.6f), GameRun.PlayerPosition);

        // Space opens the lyre and the three notes after it play a melody, after which the
        // placeholder enemy is gone.
        run.Press(KeyCode.Space);
        run.Press(KeyCode.UpArrow);
        run.Press(KeyCode.UpArrow);
        run.Press(KeyCode.LeftArrow);
        Assert.Empty(gm.m_currentRoom.m_enemiesObjects);
        run.Press(KeyCode.Space);
        run.Walk(KeyCode.UpArrow, 4);
        Assert.Equal(ESpecialRoomType.Charon, gm.m_currentRoom.m_room.m_specialRoomType);

        // Walking into Charon speaks; his lines end in a free crossing.
        run.Press(KeyCode.UpArrow);
        Assert.True(gm.IsDialogPaused);
        // Four Space presses run through Charon's lines; once they end, the level is 0 with one
        // exit and one shop.
        run.Walk(KeyCode.Space, 4);
        Assert.Equal(0, gm.m_level);
        Assert.Single(gm.m_levelRooms.Values, r => r.m_room.m_specialRoomType == ESpecialRoomType.NextStage);
        Assert.Single(gm.m_levelRooms.Values, r => r.m_room.m_specialRoomType == ESpecialRoomType.Shop);
    }

    [Fact]
    public void ArrowsMoveOneNodeWallsBlockAndDoorsLeadIntoTheNextRoom()
    {
        using var run = new GameRun();
        run.NewGame();
        GameManager gm = GameManager.Instance;
        run.Press(KeyCode.LeftArrow);
        // One press moves exactly 1.6 units, one node.
        GameRun.Near(new Vector2(-1.6f, 0), GameRun.PlayerPosition);
        run.Walk(KeyCode.LeftArrow, 9);
        // Ten presses in all end 8 nodes left, not 10: the wall stops the last two.
        GameRun.Near(new Vector2(-8 * 1.6f, 0), GameRun.PlayerPosition);
        run.Press(KeyCode.RightArrow);
        // Only the way up: the minimap shows the centre and the room above.
        var shown = gm.m_hud.miniMap.cases.Select(c => c.activeSelf).ToArray();
        // Index 4 is the middle of the nine cases and index 1 the one above it, so the cases read
        // row by row from the top.
        Assert.Equal(new[] { false, true, false, false, true, false, false, false, false }, shown);

        // Seven steps right lead back to the centre column, and five up go through the door into
        // (0,3).
        run.Walk(KeyCode.RightArrow, 7);
        run.Walk(KeyCode.UpArrow, 5);
        InstantiatedRoom skeletonRoom = gm.m_levelRooms[new Vector2Int(0, 3)];
        Assert.Same(skeletonRoom, gm.m_currentRoom);
        // Two nodes past the door, the camera on the new room, the old room unloaded.
        GameRun.Near(new Vector2(0, 7 * 1.6f), GameRun.PlayerPosition);
        GameRun.Near(skeletonRoom.CameraCoordinateForRoom(), Camera.main.transform.position);
        // The room left behind keeps no instantiated objects, and only the new room's two doors
        // exist.
        Assert.Empty(gm.m_levelRooms[new Vector2Int(0, 4)].m_instantiatedObjects);
        Assert.Equal(2, Object.FindObjectsOfType<Door>().Length);
        // Closed while the skeleton lives; the first turn leaves it alone, and a lone enemy dies.
        Assert.All(Object.FindObjectsOfType<Door>(), d => Assert.False(d.m_isOpen));
        run.Press(KeyCode.UpArrow);
        Assert.Empty(skeletonRoom.m_enemiesObjects);
        Assert.All(Object.FindObjectsOfType<Door>(), d => Assert.True(d.m_isOpen));

        // The full map: two visited rooms and the one above not yet visited.
        run.Press(KeyCode.Escape);
        // MapRoom clones under MapHolder, reduced to their sprite names and sorted so that the
        // order of the map does not matter.
        var rooms = GameObject.Find("MapHolder").transform.Cast<Transform>().Where(r => r.name == "MapRoom(Clone)")
            .Select(r => r.GetComponent<UnityEngine.UI.Image>().sprite.name).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "unvisited", "visited", "visited" }, rooms);
    }

    [Fact]
    public void GeneratedLevelsHaveTheirRoomCountAllReachedThroughDoorsToRoomsThatExist()
    {
        using var run = new GameRun();
        run.NewGame();
        // Only levels without a boss are generated here; level 7 asks for 20 ordinary rooms and
        // the others for 10.
        foreach (int level in new[] { 0, 1, 3, 5, 7 })
        {
            for (int seed = 0; seed < 30; seed++)
            {
                // Each seed gives a different layout, and the same layout on every run.
                Random.InitState(seed);
                GameManager.Instance.m_level = level;
                var rooms = new Dictionary<Vector2Int, InstantiatedRoom>();
                Vector2Int origin = Vector2Int.zero;
                int size = level == 7 ? 20 : 10;
                LevelGenerator.GenerateLevel(size, ref origin, ref rooms);
                Assert.Equal(ESpecialRoomType.None, rooms[origin].m_room.m_specialRoomType);
                Assert.Single(rooms.Values, r => r.m_room.m_specialRoomType == ESpecialRoomType.NextStage);
                // The generator must make exactly the number of ordinary rooms it is given, plus
                // its special rooms.
                Assert.Equal(size, rooms.Values.Count(r => r.m_room.m_specialRoomType == ESpecialRoomType.None));
                var reached = new HashSet<Vector2Int> { origin };
                var next = new Queue<Vector2Int>(reached);
                // Breadth-first walk from the origin: each door must point at an existing room,
                // and a room is queued only the first time it is reached.
                while (next.Count > 0)
                {
                    Vector2Int at = next.Dequeue();
                    InstantiatedRoom room = rooms[at];
                    var doors = new List<Vector2Int>();
                    if (room.m_hasEntranceLeft) doors.Add(at + new Vector2Int(-1, 0));
                    if (room.m_hasEntranceRight) doors.Add(at + new Vector2Int(1, 0));
                    if (room.m_hasEntranceUp) doors.Add(at + new Vector2Int(0, -1));
                    if (room.m_hasEntranceDown) doors.Add(at + new Vector2Int(0, 1));
                    foreach (Vector2Int door in doors)
                    {
                        Assert.True(rooms.ContainsKey(door));
                        if (reached.Add(door)) next.Enqueue(door);
                    }
                }
                // Every room is reached, so no room is cut off from the origin.
                Assert.Equal(rooms.Count, reached.Count);
            }
        }
    }
}
