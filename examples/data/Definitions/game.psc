<ParserSchema>
  <const name="MAX_SPEED" value="50"/>
  <enumdef type="eWeather" values="incr">
    <enumval name="SUNNY"/>
    <enumval name="RAIN"/>
    <enumval name="SNOW"/>
  </enumdef>
  <structdef type="Game::Physics">
    <s32 name="Mass" init="10" min="0" max="1000"/>
    <Vector3 name="Gravity"/>
  </structdef>
  <structdef type="Game::Level">
    <string name="Parent"/>
    <u8 name="Difficulty" init="1" max="5"/>
    <s32 name="Speed" max="MAX_SPEED"/>
    <enum name="Weather" type="eWeather" init="SUNNY"/>
    <struct name="Physics" type="Game::Physics"/>
    <array name="Waves"><u8/></array>
    <map name="Spawns"><struct type="Game::Physics"/></map>
  </structdef>
</ParserSchema>
